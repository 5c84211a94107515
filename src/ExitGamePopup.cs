/*
 * Shows an exit-confirmation popup. Initialize asks AdaptManager to show a mid ad, looks up the
 * child widgets and binds their click handlers through SetChild, then fills the message from the
 * text table. Closing with No or the back key hides that ad and asks UIManager to hide this view
 * by name. Yes hands exit to a static Java method, and More either loads a scene or asks
 * AdaptManager for more games.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class ExitGamePopup : ViewBase
{
	protected Image _imgBg;
	protected Image _imgPopup;
	protected Text _lblText;
	protected Button _btnNo;
	protected Button _btnMore;
	protected Button _btnYes;
	
	
	public static string GetViewName()
	{
		return "ExitGamePopup";
	}

	void Start()
	{

	}

	protected override void SetChild()
	{
		_imgBg = transform.Find("imgBg").GetComponent<Image>();	// 레퍼런스 할당
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();	// 레퍼런스 할당
		_lblText = _imgPopup.transform.Find("lblText").GetComponent<Text>();	// 레퍼런스 할당
		_btnNo = _imgPopup.transform.Find("btnNo").GetComponent<Button>();	// 레퍼런스 할당
		_btnMore = _imgPopup.transform.Find("btnMore").GetComponent<Button>();	// 레퍼런스 할당
		_btnYes = _imgPopup.transform.Find("btnYes").GetComponent<Button>();	// 레퍼런스 할당

		// The More button is hidden again on every SetChild call, and Initialize calls SetChild
		// each time, so OnClickMore runs only if the button is re-activated afterwards.
		_btnMore.gameObject.active = false;
		// Clearing before adding keeps one runtime handler per button, even when Initialize, and
		// so SetChild, runs more than once.
		_btnNo.onClick.RemoveAllListeners();
		_btnNo.onClick.AddListener(()=>
		{ 
			OnClickNo(_btnNo.gameObject);
		} );
		_btnMore.onClick.RemoveAllListeners();
		_btnMore.onClick.AddListener(()=>
		{ 
			OnClickMore(_btnMore.gameObject);
		} );
		_btnYes.onClick.RemoveAllListeners();
		_btnYes.onClick.AddListener(()=>
		{ 
			OnClickYes(_btnYes.gameObject);
		} );
		SetChildManually();
	}

	void SetChildManually()
	{

	}

	public override void Initialize(Dictionary<string, object> options)
	{
		MonoSingleton<AdaptManager>.Instance.SendShowMidAd();
		SetChild();
		_lblText.text = MonoSingleton<TextManager>.Instance.GetText(TextList.APP_EXIT);
	}


	/// <summary>
	/// Unlike the button handlers, this path makes no top-view or lockButton check. It hides the
	/// mid ad before the view, as OnClickNo does, so both close paths leave the ad state the same.
	/// </summary>
	public override void BackKeyAction()
	{
		MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
		Utils.PlayClickSound("Sounds/SFX/Sn6");
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
	}


    #region Button Events
	/// <summary>
	/// Each handler returns early unless this view is the top view and lockButton is clear.
	/// </summary>
	protected void OnClickNo(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
		Utils.PlayClickAction(_btnNo.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn6");
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
	}
	
	protected void OnClickMore(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnMore.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		if (MoreManager.Instance.isMoreViewOk())
        {
            MonoSingleton<SceneLoader>.Instance.SceneLoad("VelrovoUtil/MoreManager/MoreScene", 0, GameMode.GM_STAGE);
        }
        else
        {
			MonoSingleton<AdaptManager>.Instance.SendMoreGame();
        }
	}
	
	protected void OnClickYes(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnYes.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
        // Exit is handed to the Java side as a static eixtGame call with one string argument. The
        // view itself is not hidden here, and the mid ad is not hidden either.
        AndroidJavaClass jc = new AndroidJavaClass("com.eldario.yxads.mosads_mymain_activity");
        jc.CallStatic("eixtGame","UI_Controller Exit_Panel sdk eixtGame");
	}
	#endregion	
}
