/*
 * The scene table of the start: Unity would load each scene from its file; here the roots that each
 * scene path holds are built when SceneManager.sceneLoaded fires. Every scene gets a UIRoot
 * (1280 x 720, centred at (640, 360)) carrying the scene's script; the scripts' serialized fields
 * are pointed at the objects built for them, and the buttons wired as the scene files wire them.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class SceneTable
{
	public const string AgreeScenePath = "VelrovoUtil/AgreeScene/AgreeScene";
	public const string GdprScenePath = "VelrovoUtil/GdprManager/GdprScene";
	public const string MoreScenePath = "VelrovoUtil/MoreManager/MoreScene";

	public static void Install()
	{
		SceneManager.sceneLoaded += (scene, mode) => Build(scene.path);
	}

	/// <summary>
	/// Builds the roots of the scene at path. The UIRoot stays inactive until its fields are bound,
	/// so that Awake and OnEnable see them set, as they do in a loaded scene.
	/// </summary>
	public static void Build(string path)
	{
		GameObject uiRoot = new GameObject("UIRoot");
		uiRoot.SetActive(false);
		uiRoot.transform.position = new Vector3(640f, 360f, 0f);
		((RectTransform)uiRoot.transform).sizeDelta = new Vector2(1280f, 720f);

		if (path == IntroScene.GetScenePath())
		{
			uiRoot.AddComponent<IntroScene>();
		}
		else if (path == MainScene.GetScenePath())
		{
			uiRoot.AddComponent<MainScene>();
		}
		else if (path == GameScene.GetScenePath())
		{
			uiRoot.AddComponent<GameScene>();
			new GameObject("GameRoot");
			GameObject mainCamera = new GameObject("MainCamera");
			mainCamera.AddComponent<Camera>();
			mainCamera.AddComponent<CameraTraking>();
			new GameObject("UICamera").AddComponent<Camera>();
		}
		else if (path == AgreeScenePath)
		{
			AgreeScene agree = uiRoot.AddComponent<AgreeScene>();
			Bind(agree, "_imgAgreeUse", AddImage(AddButton(uiRoot, "btnAgreeUse", agree.agreeUse), "imgCheck", false));
			Bind(agree, "_imgAgreeInfo", AddImage(AddButton(uiRoot, "btnAgreeInfo", agree.agreeInfo), "imgCheck", false));
		}
		else if (path == GdprScenePath)
		{
			GdprScene gdpr = uiRoot.AddComponent<GdprScene>();
			AddButton(uiRoot, "btnAgree", gdpr.setAgree);
			AddButton(uiRoot, "btnDisagree", gdpr.setDisagree);
			AddButton(uiRoot, "btnDetail", gdpr.viewDetail);
			Bind(gdpr, "_closeBtn", AddButton(uiRoot, "btnClose", gdpr.setDisagree));
			GameObject loadingPanel = AddImage(uiRoot, "loadingPanel", false).gameObject;
			loadingPanel.SetActive(false);
			Bind(gdpr, "_loadingPanel", loadingPanel);
			Bind(gdpr, "_loadingIndicator", AddImage(loadingPanel, "imgLoading", true).gameObject);
		}
		else if (path == MoreScenePath)
		{
			UIMoregames more = uiRoot.AddComponent<UIMoregames>();
			Bind(more, "_imgBg", AddImage(uiRoot, "imgBg", true));
			Bind(more, "_imgClose", AddImage(uiRoot, "imgClose", true));
			MoreButton[] buttons = new MoreButton[12];
			for (int i = 0; i < buttons.Length; i++)
				buttons[i] = AddMoreButton(uiRoot, "btnGame" + (i + 1), 0);
			Bind(more, "_moreBtns", buttons);
			Bind(more, "_imgMore", AddMoreButton(uiRoot, "btnMore", 1).GetComponent<Image>());
			Bind(more, "_imgStart", AddMoreButton(uiRoot, "btnStart", 2).GetComponent<Image>());
		}

		uiRoot.SetActive(true);
	}

	private static GameObject AddButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddListener(onClick);
		return go;
	}

	private static Image AddImage(GameObject parent, string name, bool enabled)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		Image image = go.AddComponent<Image>();
		image.enabled = enabled;
		return image;
	}

	private static MoreButton AddMoreButton(GameObject parent, string name, int type)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent.transform, false);
		MoreButton more = go.AddComponent<MoreButton>();
		Bind(more, "_type", type);
		more._imgIcon = go.AddComponent<Image>();
		if (type == 0)
		{	// a game icon: its back and its got-it mark
			more._imgShadow = AddImage(go, "imgShadow", true);
			more._imgGotIt = AddImage(go, "imgGotIt", false);
		}
		go.AddComponent<Button>().onClick.AddListener(more.OnClick);
		go.SetActive(true);
		return more;
	}

	/// <summary>
	/// Sets a serialized field as the scene file would; enum fields take their number.
	/// </summary>
	private static void Bind(Component component, string field, object value)
	{
		FieldInfo info = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		info.SetValue(component, info.FieldType.IsEnum ? System.Enum.ToObject(info.FieldType, value) : value);
	}
}
