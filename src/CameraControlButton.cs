/*
 * Orbits the camera target around its parent from drags and cycles four camera modes. The mode and
 * both angles are loaded from the hardware info in Start and written back in OnDestroy. yRot is
 * elevation and xRot is azimuth, both in radians. SetCameraTransform turns them into a point on a
 * sphere whose radius depends on the mode and the gear. Mode 3 instead places the camera at a
 * fixed pose for the current car and ignores pointer input. SetCamera looks up scene objects by
 * name and must run before the drag handlers or ChangeCameraStatus, which use _cameraTracking
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CameraControlButton : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	private GameView _gameView;
	private GameObject _mainCamera;
	private CameraTraking _cameraTracking;
	private GearButton _btnGear;
	//Camera control
	private float yRot = 52.0f * Mathf.Deg2Rad;
	private float xRot = -90f * Mathf.Deg2Rad;
	private float distance = 10.0f;
	//0 = low angle, 1 = eye level angle, 2 = high angle, 3 = cinamatics
	private int type = 1;

	void Start()
    {
		_gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();
		//set up camera from meta

		type = MonoSingleton<MainManager>.Instance.GetHardWareInfo().cameraType;
		yRot = MonoSingleton<MainManager>.Instance.GetHardWareInfo().cameraYRot;
		xRot = MonoSingleton<MainManager>.Instance.GetHardWareInfo().cameraXRot;
	}

	void OnDestroy()
	{
		Consts.HardWareInfo info = MonoSingleton<MainManager>.Instance.GetHardWareInfo();

		info.cameraType = type;
		info.cameraYRot = yRot;
		info.cameraXRot = xRot;

		MonoSingleton<MainManager>.Instance.WriteHardInfo();
	}

	void Update ()
	{
		return;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		//disable when in catx
		if (type == 3)
		{
			return;
		}

		if (Time.timeScale == 0.0f)
		{
			return;
		}
    }
	
	public void OnDrag(PointerEventData eventData)
	{
		//disable when in catx
		if (type == 3)
		{
			return;
		}

		if (Time.timeScale == 0.0f)
		{
			return;
		}
		
		_cameraTracking.SetImmidiatly(true); // drag시 추적 안하도록.

		//eventData.delta.x/500 is x movement
		yRot -= eventData.delta.y / 1000.0f;
		xRot -= eventData.delta.x / 500.0f;

		SetCameraTransform();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		//disable when in catx
		if (type == 3)
		{
			return;
		}

		if (Time.timeScale == 0.0f)
		{
			return;
		}
		
		_cameraTracking.SetImmidiatly(false);	// 끌지 않았을  waypoint 따라 가도록.

		//eventData.delta.x/500 is x movement
		yRot -= eventData.delta.y / 1000.0f;
		xRot -= eventData.delta.x / 500.0f;

		SetCameraTransform();
	}

	public void TutorialCameraCon(Vector3 targetPos)
	{
		type = 1;
		_cameraTracking.SetImmidiatly(false);

		//eventData.delta.x/500 is x movement
		yRot = - targetPos.y / 1000.0f + 52.0f * Mathf.Deg2Rad;
		xRot = -targetPos.x / 500.0f + -90f * Mathf.Deg2Rad;

		SetCameraTransform();
	}

	public void SetCameraTransform()
	{
		if (_mainCamera == null)
			SetCamera();

		switch (type)
		{
			// Radius is 20, 25 or 30 by mode, plus 5 when the gear lever index is 2.
			case 0:	//low_angle
				distance = 20.0f;
				if (_btnGear.GetCursor() == 2)
					distance = 25.0f;
				break;
			case 1: //eye_level_angle
				distance = 25.0f;
				if (_btnGear.GetCursor() == 2)
					distance = 30.0f;
				break;
			case 2:	//high_angle
				distance = 30.0f;
				if (_btnGear.GetCursor() == 2)
					distance = 35.0f;
				break;
			case 3:	//cinatics
				distance = 0.0f;
				break;
		}

		if (type  == 3) {
			// Columns 6 and 7 of the current car's row in playerCarCameraList give the fixed local
			// position and euler angles.
			_mainCamera.transform.localPosition = Consts.MetaInfo.playerCarCameraList[MonoSingleton<MainManager>.Instance.GetCarIndex(), 6];
			_mainCamera.transform.localEulerAngles = Consts.MetaInfo.playerCarCameraList[MonoSingleton<MainManager>.Instance.GetCarIndex(), 7];
		}
		else {
			// Elevation is kept between 15° and 75°, so the camera never drops to the horizon or
			// goes straight overhead.
			yRot = Mathf.Clamp(yRot, 15 * Mathf.Deg2Rad, 75 * Mathf.Deg2Rad);
			// C# % keeps the sign, so xRot can stay negative; cos and sin are periodic, so only
			// its size is bounded.
			xRot %= (360 * Mathf.Deg2Rad);
			//calculate position
			_mainCamera.transform.localPosition = new Vector3(Mathf.Cos(xRot) * Mathf.Cos(yRot), Mathf.Sin(yRot), Mathf.Sin(xRot) * Mathf.Cos(yRot)) * distance;
			_mainCamera.transform.LookAt(_mainCamera.transform.parent);
		}

	}

	public void SetCamera()
	{
		_mainCamera = GameObject.Find("MainCameraTarget");
		_cameraTracking = GameObject.Find("MainCamera").GetComponent<CameraTraking>(); 
		_btnGear = GameObject.Find("btnGear").GetComponent<GearButton>();

		if(type == 3)
			_cameraTracking.SetImmidiatly(true);
		else
			_cameraTracking.SetImmidiatly(false);

		SetCameraTransform();
	}

	public void ChangeCameraStatus()
	{
		// Cycles 0→1→2→3→0.
		type = (type + 1) % (4);

		if (type == 3)
			_cameraTracking.SetImmidiatly(true);
		else
			_cameraTracking.SetImmidiatly(false);

		_gameView.Refresh();

		SetCameraTransform();
	}

	public int GetCameraType()
	{
		return type;
	}

}
