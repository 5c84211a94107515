using UnityEngine;

public class IntroScene : MonoBehaviour
{
	// Start is called once before the first execution of Update after the MonoBehaviour is created
	void Start()
	{
		MainManager.Instance.Init();
		UIManager.Instance.Cleanse();
		UIManager.Instance.Show<IntroView>();
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	public static string GetScenePath()
	{
		return "Scene/Intro";
	}
}
