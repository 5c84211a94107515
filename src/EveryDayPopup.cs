/*
 * A daily reward popup. Initialize ignores its options and only binds the child references and the
 * confirm button. Both the button and the back key close it by hiding the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EveryDayPopup : ViewBase
{
	protected Image _imgBg;
	protected Image _imgPopup;
	protected Image _imgTitle;
	protected Button _btnYes2;

	protected Image _imgGold;
	protected Text _lblGold;

	public static string GetViewName()
	{
		return "EveryDayPopup";
	}

	void Start()
	{
	}

	protected override void SetChild()
	{
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();
		_imgTitle = _imgPopup.transform.Find("imgTitle").GetComponent<Image>();
		_btnYes2 = _imgPopup.transform.Find("btnYes2").GetComponent<Button>();
		_imgGold = _imgPopup.transform.Find("imgGold").GetComponent<Image>();
		_lblGold = _imgPopup.transform.Find("lblGold").GetComponent<Text>();

		/// Button AddListener Code ///
		_btnYes2.onClick.RemoveAllListeners();
		_btnYes2.onClick.AddListener(delegate { OnClickYes2(_btnYes2.gameObject); });
		
		SetChildManually();
	}
	
	private void SetChildManually()
	{

	}
	
	public override void Initialize(Dictionary<string, object> options)
	{
		SetChild();

	}
	
	override public void BackKeyAction()
	{
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		// The back key hides the popup with a sound, but without the button click animation or the
		// top-view check.
		MonoSingleton<UIManager>.Instance.Hide(GetViewName());
	}
	
	protected void OnClickYes2(GameObject go)
	{
		// Ignored unless this popup is the top view and buttons are unlocked.
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
            return;

		Utils.PlayClickAction(_btnYes2.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
	
		MonoSingleton<UIManager>.Instance.Hide(GetViewName());
Debug.Log("OnClickYes2");
	}
	
}
