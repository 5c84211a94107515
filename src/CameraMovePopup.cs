/*
 * A popup that previews the mission route. A target transform follows the XZ positions of
 * MissionObject's children on a looping DOTween path. On each tween update, the main camera orbits
 * that target at a fixed distance of 30. The tween runs on unscaled time, so it keeps moving while
 * the game is paused. Closing by button or by the back key hides the popup and calls the callback
 * passed under the "exit" option.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CameraMovePopup : ViewBase
{
	protected Image _imgBg;

	protected Transform _cameraTarget;
	protected Text _lblComment;
	protected Button _btnClose;

	protected Camera _camera;

	protected Consts.LambdaFunc _exitCallback;

	//Camera control
	private float yRot = 52.0f * Mathf.Deg2Rad;
	private float xRot = -90f * Mathf.Deg2Rad;
	private float distance = 30.0f;

	public static string GetViewName()
	{
		return "CameraMovePopup";
	}

	void Start()
	{
	}

	protected override void SetChild()
	{
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_cameraTarget = transform.Find("CameraTarget");
		_lblComment = _imgBg.transform.Find("lblComment").GetComponent<Text>();
		_btnClose = _imgBg.transform.Find("btnClose").GetComponent<Button>();
		
		/// init //
		
		_lblComment.text = "点击开始";
		
		/// Button AddListener Code ///
		_btnClose.onClick.RemoveAllListeners();
		_btnClose.onClick.AddListener(delegate { OnClick(_btnClose.gameObject); });
		
		SetChildManually();
	}
	
	private void SetChildManually()
	{
		//Set Camera
		_camera = GameObject.Find("MainCamera").GetComponent<Camera>();
	}

	public override void Initialize(Dictionary<string, object> options)
	{
		// The "exit" option is optional here; both close paths call _exitCallback when it is set.
		if (options.ContainsKey("exit"))
			_exitCallback = options["exit"] as Consts.LambdaFunc;

		SetChild();

		//move camera position
		var _cameraPos = new List<Vector3>();

		Vector3 playerPos = GameObject.Find("Player").transform.GetChild(0).transform.position;
		// Y is flattened to 0, so the camera orbits a point on the ground plane.
		_cameraTarget.transform.position = new Vector3(playerPos.x, 0, playerPos.z);

		Transform _wayPointParent = GameObject.Find("MissionObject").transform;
		for (int i = 0; i < _wayPointParent.childCount; i++)
		{
			Vector3 tempPosi = _wayPointParent.GetChild(i).transform.position;

			//offset 없는 position
			_cameraPos.Add(new Vector3(tempPosi.x, 0, tempPosi.z));
		}

		// Takes 5 s per waypoint, so 4 waypoints run 20 s each way. The path loops forever back
		// and forth, and its OnUpdate places the camera.
		_cameraTarget.transform.DOPath(
			_cameraPos.ToArray(),
			_cameraPos.Count * 5,
			PathType.CatmullRom,
			PathMode.Full3D,
			10,
			null)
			.SetEase(Ease.Linear)
			.SetLoops(-1, LoopType.Yoyo)
			.SetUpdate(true)
			.OnUpdate(() =>
			{
				// 45/360 rad per unscaled second is about 7.2° per second, roughly 50 s per full
				// orbit.
				xRot += Time.unscaledDeltaTime * (45.0f / 360.0f);// rotation speed
				// Nothing here changes yRot, so the elevation stays at 52°.
				yRot = Mathf.Clamp(yRot, 15 * Mathf.Deg2Rad, 75 * Mathf.Deg2Rad);
				xRot %= 360 * Mathf.Deg2Rad;
				//calculate position
				_camera.transform.position = new Vector3(Mathf.Cos(xRot) * Mathf.Cos(yRot), Mathf.Sin(yRot), Mathf.Sin(xRot) * Mathf.Cos(yRot)) * distance + _cameraTarget.position;
				_camera.transform.LookAt(_cameraTarget);
			});
	}
	
	override public void BackKeyAction()
	{
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), true);
		if (_exitCallback != null)
			_exitCallback();
	}

	protected void OnClick(GameObject go)
	{
		// Ignored unless this popup is the top view and buttons are unlocked.
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
            return;

		Utils.PlayClickAction(_btnClose.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), true);
		if (_exitCallback != null)
			_exitCallback();
		Debug.Log("OnClick");
	}
	
}
