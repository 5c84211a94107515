/*
 * Shows a garage popup where the player browses cars, buys cars they do not own and picks the car
 * in use. Initialize wires up the children through SetChild, selects the toggle of the current
 * car, starts an endless spin of the model and calls Refresh. Refresh rebuilds every visible state
 * from MainManager data: ownership, price, gold and the current car. Each toggle, buy, use and
 * close handler first checks that this popup is the top view and buttons are not locked, then
 * either refreshes or hides the popup. _toggleIndex is the shared selection: Refresh reads it from
 * the toggles, and the buy and use handlers pass it to MainManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GaragePopup : ViewBase {
	protected Image									_imgBg;
	protected Image									_imgPopup;
		protected Image								_imgTitle;
		protected Button							_btnClose;
		protected Image								_imgGold;
			protected Text							_lblGold;
		protected ToggleGroup						_togglePanel;
		/// <summary>
		/// Filled in the child order of TogglePanel, so a position in this list is the car index
		/// used with MainManager and playerCarList.
		/// </summary>
		protected List<Toggle>						_toggles;
		protected Transform							_objCar;
		protected Button							_btnBuy;
			protected Text							_lblBuy;
		protected Button							_btnUse;
		protected Image								_imgInUse;
		protected Image								_imgLock;

	protected int									_toggleIndex;

	/// <summary>
	/// Defaults to an empty delegate, so close and back can invoke it without a null check when no
	/// "exit" option was given.
	/// </summary>
	protected Consts.LambdaFunc						_exitCallback = delegate() {};

	public GaragePopup() {}

	///////////////////////////////////////////////////////////////////////////

	// Scene이 바뀌면 모두 제거됨.
	public static string GetViewName() {
		return "GaragePopup";
	}

	///////////////////////////////////////////////////////////////////////////

	void Start() {
	}

	///////////////////////////////////////////////////////////////////////////
	// 자식(GameData, UI)

	protected override void SetChild() {
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();
			_imgTitle = _imgPopup.transform.Find("imgTitle").GetComponent<Image>();
			_btnClose = _imgPopup.transform.Find("btnClose").GetComponent<Button>();
			_imgGold = _imgPopup.transform.Find("imgGold").GetComponent<Image>();
				_lblGold = _imgGold.transform.Find("lblGold").GetComponent<Text>();
			_togglePanel = _imgPopup.transform.Find("TogglePanel").GetComponent<ToggleGroup>();
			_toggles = new List<Toggle>();
			for (int i=0; i<_togglePanel.transform.childCount; i++) {
				_toggles.Add(_togglePanel.transform.GetChild(i).GetComponent<Toggle>());
			}
			_objCar = _imgPopup.transform.Find("objCar");
			_btnBuy = _imgPopup.transform.Find("btnBuy").GetComponent<Button>();
				_lblBuy = _btnBuy.transform.Find("lblBuy").GetComponent<Text>();
			_imgInUse = _imgPopup.transform.Find("imgInUse").GetComponent<Image>();
			_btnUse = _imgPopup.transform.Find("btnUse").GetComponent<Button>();
			_imgLock = _imgPopup.transform.Find("imgLock").GetComponent<Image>();

		// Listeners are cleared first because every Initialize call reruns SetChild; without this,
		// handlers would stack and fire once per call.
		_btnClose.onClick.RemoveAllListeners();
		_btnClose.onClick.AddListener(() => { OnClickClose(_btnClose.gameObject); });

		_btnBuy.onClick.RemoveAllListeners();
		_btnBuy.onClick.AddListener(() => { OnClickBuy(_btnBuy.gameObject); });
		
		_btnUse.onClick.RemoveAllListeners();
		_btnUse.onClick.AddListener(() => { OnClickUse(_btnUse.gameObject); });

		SetChildManually();
	}
	private void SetChildManually() {
		for (int i=0; i<_toggles.Count; i++) {
			// k copies i so each lambda captures its own index; capturing i would leave every
			// handler reading _toggles.Count once the loop ends.
			int k = i;
			_toggles[k].onValueChanged.RemoveAllListeners();
			_toggles[k].onValueChanged.AddListener( (bool value) => { OnClickToggle(_toggles[k].gameObject); });
			// Sprite names are one-based and padded to two digits, so toggle 0 loads shop_car_01
			// and toggle 11 loads shop_car_12.
			_toggles[k].transform.Find("imgCar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/00_main/shop/cars_icon/shop_car_"+(k+1).ToString("00"));
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// 값설정

	public override void Initialize(Dictionary<string, object> options) {
		SetChild();

		if (options.ContainsKey("exit")) {
			_exitCallback = options["exit"] as Consts.LambdaFunc;
		}

		_toggleIndex = MainManager.Instance.GetCarIndex();
		// Setting isOn raises onValueChanged, so OnClickToggle may also run here when the popup is
		// already the top view.
		_toggles[_toggleIndex].isOn = true;

		// Turns the model holder 180 degrees about Y every 4 seconds. Incremental loops with a
		// linear ease keep a steady 45 degrees per second, and SetUpdate(true) keeps it turning
		// even when Time.timeScale is zero.
		_objCar.transform.GetChild(0).DOLocalRotate(_objCar.transform.GetChild(0).localEulerAngles+new Vector3(0f, 180f, 0f), 4f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetUpdate(true);

		Refresh();
	}
	protected void Refresh() {
		// 토글
		for (int i=0; i<_toggles.Count; i++) {
			// If more than one toggle is on, the last one in list order becomes the selection.
			if (_toggles[i].isOn) {
				_toggleIndex = i;
			}
			// Child 1 marks the car in use. Child 3 plus a grayscale material on child 2 mark a
			// car the player does not own; for owned cars the material is reset to null, which is
			// the default.
			if (i==MainManager.Instance.GetCarIndex()) {
				_toggles[i].transform.GetChild(1).gameObject.SetActive(true);
			} else {
				_toggles[i].transform.GetChild(1).gameObject.SetActive(false);
			}
			if (!MainManager.Instance.GetHaveACar(i)) {
				_toggles[i].transform.GetChild(3).gameObject.SetActive(true);
				_toggles[i].transform.GetChild(2).GetComponent<Image>().material = Resources.Load<Material>("Materials/GrayScale");
			} else {
				_toggles[i].transform.GetChild(3).gameObject.SetActive(false);
				_toggles[i].transform.GetChild(2).GetComponent<Image>().material = null;
			}
		}

		// 자동차 모형
		GameObject car = null;
		string prefix = "Object";
		string objName = Consts.MetaInfo.playerCarList[_toggleIndex];
		// The first child of _objCar holds the displayed model. Its existing first child is kept
		// when its name already matches the selected car.
		if (_objCar.transform.GetChild(0).childCount>0) {
			car = _objCar.transform.GetChild(0).GetChild(0).gameObject;
		}
		if (car==null || car.name!=objName) {
			// 지우고
			for (int i=0; i<_objCar.transform.GetChild(0).childCount; i++) {
				Object.DestroyImmediate(_objCar.GetChild(0).GetChild(0).gameObject);
			}

			// 새로운게 추가
			car = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Ingame/"+prefix+"/"+objName), _objCar.GetChild(0));
			// Only the model root and its direct children move to the UI layer; deeper descendants
			// keep their own layer.
			car.layer = LayerMask.NameToLayer("UI");
			foreach (Transform child in car.transform) {
				child.gameObject.layer = LayerMask.NameToLayer("UI");
			}
		}

		// 구매버튼/구매레이블, 선택버튼, 선택상태, 잠김상태
		_btnBuy.gameObject.SetActive(!MainManager.Instance.GetHaveACar(_toggleIndex));
			_lblBuy.text = MainManager.Instance.GetCarPrice(_toggleIndex).ToString();
		_btnUse.gameObject.SetActive(MainManager.Instance.GetHaveACar(_toggleIndex) && MainManager.Instance.GetCarIndex()!=_toggleIndex);
		_imgInUse.gameObject.SetActive(MainManager.Instance.GetHaveACar(_toggleIndex) && MainManager.Instance.GetCarIndex()==_toggleIndex);
		_imgLock.gameObject.SetActive(!MainManager.Instance.GetHaveACar(_toggleIndex));

		// 골드
		_lblGold.text = MainManager.Instance.GetUserGold().ToString();
	}

	///////////////////////////////////////////////////////////////////////////
	// 이벤트

	public override void BackKeyAction() {
		// Back hides the popup before running the exit callback, while OnClickClose runs the
		// callback first.
		UIManager.Instance.Hide(GetViewName());
		Utils.PlayClickSound("Sounds/SFX/Sn6");

		_exitCallback();
	}

	// 버튼
	protected void OnClickClose(GameObject go) {
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		Utils.PlayClickAction(_btnClose.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn6");

		_exitCallback();
		UIManager.Instance.Hide(GetViewName());
		Debug.Log("OnClickClose");
	}
	protected void OnClickBuy(GameObject go) {
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		Utils.PlayClickAction(_btnBuy.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");

		bool result = MainManager.Instance.BuyCar(_toggleIndex);
		// When BuyCar returns false, the garage closes and the shop opens in gold mode. The shop's
		// exit callback refreshes MainView, not this popup, which is already hidden.
		if (!result) {
			/// show shop popup에서 결판나면 refrsh하도록
			UIManager.Instance.Hide(GetViewName());
			Dictionary<string, object> options = new Dictionary<string, object>();
			options.Add("exit", (Consts.LambdaFunc)delegate() {
				UIManager.Instance.GetView<MainView>().Refresh();
			});
			options.Add("isGold", true);
			UIManager.Instance.Show<ShopPopup>(options);
		} else {
			Refresh();
		}
		Debug.Log("OnClickBuy");
	}
	protected void OnClickUse(GameObject go) {
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		Utils.PlayClickAction(go.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		// Only the car index changes here; Refresh then moves the in-use mark and swaps the use
		// button for the in-use image.
		MainManager.Instance.SetCarIndex(_toggleIndex); /// 이걸로 배틀에서 바뀌도록
		Refresh();
		Debug.Log("OnClickUse");
	}
	protected void OnClickToggle(GameObject go) {
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		// Switching inside the group also fires onValueChanged for the toggle being turned off;
		// this return leaves only the newly selected toggle to refresh.
		if (!go.GetComponent<Toggle>().isOn) { return; }
		Utils.PlayClickAction(go.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");

		Refresh();
		Debug.Log("OnClickToggle");
	}
}
