/*
 * Shows a modal message with either a single confirm button or a yes/no pair, chosen by the type
 * option. Initialize reads optional entries for the message, type, ad offset and callbacks, then
 * Refresh positions the popup, sets which buttons are visible and fills in the text. Each button,
 * and the back key, hides the popup before invoking its matching callback, so a callback can open
 * another view on top. Callbacks are null-checked and may be left out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : ViewBase {
	protected Image									_imgBg;
	protected Image									_imgPopup;
		protected Text								_lblText;
		protected Button							_btnNo;
		protected Button							_btnYes;
		protected Button							_btnYes2;

	/// <summary>
	/// When true, Refresh shifts the popup 342 units right of center.
	/// </summary>
	protected bool									_midAds;
	protected MessagePopupType						_type;
	protected string								_message;
	/// <summary>
	/// The OK type uses _okCallback; the YESNO type uses the yes and no callbacks.
	/// </summary>
	protected Consts.LambdaFunc						_yesCallback;
	protected Consts.LambdaFunc						_noCallback;
	protected Consts.LambdaFunc						_okCallback;

	public MessagePopup() {}

	///////////////////////////////////////////////////////////////////////////

	// Scene이 바뀌면 모두 제거됨.
	public static string GetViewName() {
		return "MessagePopup";
	}

	///////////////////////////////////////////////////////////////////////////

	void Start() {
	}

	///////////////////////////////////////////////////////////////////////////
	// 자식(GameData, UI)

	protected override void SetChild() {
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();
			_lblText = _imgPopup.transform.Find("lblText").GetComponent<Text>();
			_btnNo = _imgPopup.transform.Find("btnNo").GetComponent<Button>();
			_btnYes = _imgPopup.transform.Find("btnYes").GetComponent<Button>();
			_btnYes2 = _imgPopup.transform.Find("btnYes2").GetComponent<Button>();

		_btnNo.onClick.RemoveAllListeners();
		_btnNo.onClick.AddListener(() => { OnClickNo(_btnNo.gameObject); });

		_btnYes.onClick.RemoveAllListeners();
		_btnYes.onClick.AddListener(() => { OnClickYes(_btnYes.gameObject); });
		
		_btnYes2.onClick.RemoveAllListeners();
		_btnYes2.onClick.AddListener(() => { OnClickYes2(_btnYes2.gameObject); });

		SetChildManually();
	}
	private void SetChildManually() {

	}

	///////////////////////////////////////////////////////////////////////////
	// 값설정

	public override void Initialize(Dictionary<string, object> options) {
		SetChild();

		// Absent keys leave the previous field value, so state from an earlier Initialize on the
		// same instance carries over. The type and ads entries are unboxed directly and must hold
		// exactly those types, while callbacks use as and become null for any other type.
		if (options.ContainsKey("type")) {
			_type = (MessagePopupType)options["type"];
		}
		if (options.ContainsKey("msg")) {
			_message = (string)options["msg"];
		}
		if (options.ContainsKey("ads")) {
			_midAds = (bool)options["ads"];
		}
		if (options.ContainsKey("yes")) {
			_yesCallback = options["yes"] as Consts.LambdaFunc;
		}
		if (options.ContainsKey("no")) {
			_noCallback = options["no"] as Consts.LambdaFunc;
		}
		if (options.ContainsKey("ok")) {
			_okCallback = options["ok"] as Consts.LambdaFunc;
		}

		Refresh();
	}

	///////////////////////////////////////////////////////////////////////////
	// 이벤트

	public override void BackKeyAction() {
		// Back acts like the visible button: the OK type behaves like btnYes2 and the YESNO type
		// like btnNo. Any other type leaves the popup open.
		if (_type==MessagePopupType.MP_TYPE_OK) {
			UIManager.Instance.Hide(GetViewName());
			Utils.PlayClickSound("Sounds/SFX/Sn5");

			if (_okCallback != null) { _okCallback(); }
		} else if (_type==MessagePopupType.MP_TYPE_YESNO) {
			UIManager.Instance.Hide(GetViewName());
			Utils.PlayClickSound("Sounds/SFX/Sn6");

			if (_noCallback != null) { _noCallback(); }
		}
	}

	// 갱신
	protected void Refresh() {
		if (_midAds) {
			_imgPopup.transform.localPosition = new Vector3(342f, 80f, 0f);
		} else {
			_imgPopup.transform.localPosition = new Vector3(0f, 80f, 0f);
		}

		// Types other than OK and YESNO leave button visibility as it was.
		if (_type==MessagePopupType.MP_TYPE_OK) {
			_btnYes2.gameObject.SetActive(true);
			_btnYes.gameObject.SetActive(false);
			_btnNo.gameObject.SetActive(false);
		} else if (_type==MessagePopupType.MP_TYPE_YESNO) {
			_btnYes2.gameObject.SetActive(false);
			_btnYes.gameObject.SetActive(true);
			_btnNo.gameObject.SetActive(true);
		}

		_lblText.text = _message;
	}

	// 버튼
	protected void OnClickNo(GameObject go) {
		// Ignored unless this popup is the top view and buttons are unlocked, so taps are dropped
		// while another view covers it.
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		Utils.PlayClickAction(_btnNo.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn6");

		UIManager.Instance.Hide(GetViewName());
		if (_noCallback != null) { _noCallback(); }
		Debug.Log("OnClickNo");
	}
	protected void OnClickYes(GameObject go) {
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		Utils.PlayClickAction(_btnYes.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");

		UIManager.Instance.Hide(GetViewName());
		if (_yesCallback != null) { _yesCallback(); }
		Debug.Log("OnClickYes");
	}
	protected void OnClickYes2(GameObject go) {
		if (!UIManager.Instance.IsTopView(GetViewName()) || lockButton) { return; }
		Utils.PlayClickAction(_btnYes2.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");

		UIManager.Instance.Hide(GetViewName());
		if (_okCallback != null) { _okCallback(); }
		Debug.Log("OnClickYes2");
	}
}
