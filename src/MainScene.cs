using UnityEngine;

public class MainScene : MonoBehaviour
{
	// Start is called once before the first execution of Update after the MonoBehaviour is created
	void Start()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(transform.GetChild(i).gameObject);
		
		UIManager.Instance.Cleanse();
		UIManager.Instance.Show<MainView>();
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	public static string GetScenePath()
	{
		return "Scene/Main";
	}
}
