/*
 * Slides a side panel of game-service buttons in from the left over a fading dark backdrop, and
 * slides it back out before asking UIManager to hide it. Initialize binds widgets via SetChild and
 * starts the entry tween only when none is running on the panel. It always calls Refresh, so
 * exactly one of the sign-in and sign-out buttons shows, following MainManager.signIn. The
 * backdrop, the game-center button and the back key share one close animation. The other buttons
 * forward to AdaptManager and leave the panel open.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameCenterPopup : ViewBase
{
	/// <summary>
	/// Duration in seconds shared by the slide and the backdrop fade, both when opening and when
	/// closing.
	/// </summary>
	protected float _aniTime = 0.5f;

	protected Button _btnBg;
	protected Image _imgPopup;
	protected Button _btnGameCenter;
	protected Button _btnMulti;
	protected Button _btnAchieve;
	protected Button _btnLeader;
	protected Button _btnSignIn;
	protected Button _btnSignOut;
	
	
	public static string GetViewName()
	{
		return "GameCenterPopup";
	}

	void Start()
	{

	}

	protected override void SetChild()
	{
		_btnBg = transform.Find("btnBg").GetComponent<Button>();	// 레퍼런스 할당
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();	// 레퍼런스 할당
		_btnGameCenter = _imgPopup.transform.Find("btnGameCenter").GetComponent<Button>();	// 레퍼런스 할당
		_btnMulti = _imgPopup.transform.Find("btnMulti").GetComponent<Button>();	// 레퍼런스 할당
		_btnAchieve = _imgPopup.transform.Find("btnAchieve").GetComponent<Button>();	// 레퍼런스 할당
		_btnLeader = _imgPopup.transform.Find("btnLeader").GetComponent<Button>();	// 레퍼런스 할당
		_btnSignIn = _imgPopup.transform.Find("btnSignIn").GetComponent<Button>();	// 레퍼런스 할당
		_btnSignOut = _imgPopup.transform.Find("btnSignOut").GetComponent<Button>();	// 레퍼런스 할당


		// SetChild runs on every Initialize. Clearing each onClick before adding keeps a single
		// handler per button across reopenings.
		_btnBg.onClick.RemoveAllListeners();
		_btnBg.onClick.AddListener(()=>
		{ 
			OnClickBg(_btnBg.gameObject);
		} );
		_btnGameCenter.onClick.RemoveAllListeners();
		_btnGameCenter.onClick.AddListener(()=>
		{ 
			OnClickGameCenter(_btnGameCenter.gameObject);
		} );
		_btnMulti.onClick.RemoveAllListeners();
		_btnMulti.onClick.AddListener(()=>
		{ 
			OnClickMulti(_btnMulti.gameObject);
		} );
		_btnAchieve.onClick.RemoveAllListeners();
		_btnAchieve.onClick.AddListener(()=>
		{ 
			OnClickAchieve(_btnAchieve.gameObject);
		} );
		_btnLeader.onClick.RemoveAllListeners();
		_btnLeader.onClick.AddListener(()=>
		{ 
			OnClickLeader(_btnLeader.gameObject);
		} );
		_btnSignIn.onClick.RemoveAllListeners();
		_btnSignIn.onClick.AddListener(()=>
		{ 
			OnClickSignIn(_btnSignIn.gameObject);
		} );
		_btnSignOut.onClick.RemoveAllListeners();
		_btnSignOut.onClick.AddListener(()=>
		{ 
			OnClickSignOut(_btnSignOut.gameObject);
		} );
		SetChildManually();
	}

	void SetChildManually()
	{

	}

	public override void Initialize(Dictionary<string, object> options)
	{
		SetChild();
		// When the panel is already tweening, the entry animation is not restarted. In that case
		// lockButton is left as it was, and only Refresh runs.
		if(!DOTween.IsTweening(_imgPopup.transform, false))
		{
			lockButton = true;
			_imgPopup.transform.localPosition = new Vector3(-912, 0, 0);
			// The move is relative. From the start at x = -912 it moves by -350 - (-912) = 562,
			// ending at x = -350. Buttons unlock only when the slide completes.
			_imgPopup.transform.DOLocalMoveX(-350-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>
			{
				lockButton = false;
			});
			_btnBg.GetComponent<Image>().color = new Color(0, 0, 0, 0);
			// The backdrop fades from alpha 0 to 240/256 = 0.9375 over the same duration as the
			// slide.
			_btnBg.GetComponent<Image>().DOFade(240f/256f, _aniTime);
		}
		Refresh();
	}


	
	public override void BackKeyAction()
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickSound("Sounds/SFX/Sn6");

		// The close runs only if no tween is active on the panel, so a second press during the
		// slide-out starts nothing new.
		if(!DOTween.IsTweening(_imgPopup.transform, false))
		{
			_lockButton = true;
			// A relative move of -912 minus the current x returns the panel to x = -912 from
			// wherever it is; for example, from -350 it moves by -562. UIManager hides the view
			// only after the slide ends.
			_imgPopup.transform.DOLocalMoveX(-912-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>
			{
				MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
			});
			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}
	}

	/// <summary>
	/// Reads MainManager.signIn for each button and gives the two buttons opposite visibility, so
	/// exactly one of them shows.
	/// </summary>
	public void Refresh()
	{
		_btnSignIn.gameObject.SetActive(!MonoSingleton<MainManager>.Instance.signIn);
		_btnSignOut.gameObject.SetActive(MonoSingleton<MainManager>.Instance.signIn);
	}


    #region Button Events
	/// <summary>
	/// Tapping the backdrop closes the panel with the same slide-out and fade as the back key, and
	/// also plays the press animation on the backdrop.
	/// </summary>
	protected void OnClickBg(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnBg.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn6");
		if(!DOTween.IsTweening(_imgPopup.transform, false))
		{
			_lockButton = true;
			_imgPopup.transform.DOLocalMoveX(-912-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>
			{
				MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
			});
			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}
		Debug.Log("OnClickBg");
	}
	
	/// <summary>
	/// This handler only closes the panel, in the same way as the backdrop, and makes no
	/// game-service call.
	/// </summary>
	protected void OnClickGameCenter(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnGameCenter.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn6");
		if(!DOTween.IsTweening(_imgPopup.transform, false))
		{
			_lockButton = true;
			_imgPopup.transform.DOLocalMoveX(-912-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>
			{
				MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
			});
			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}
		Debug.Log("OnClickGameCenter");
	}
	
	/// <summary>
	/// This handler and the four after it forward a request to AdaptManager and leave the panel
	/// open.
	/// </summary>
	protected void OnClickMulti(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnMulti.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendMultiplay();
		Debug.Log("OnClickMulti");
	}
	
	protected void OnClickAchieve(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnAchieve.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendAchivements();
		Debug.Log("OnClickAchieve");
	}
	
	protected void OnClickLeader(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnLeader.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendLeaderboards();
		Debug.Log("OnClickLeader");
	}
	
	/// <summary>
	/// Neither sign-in nor sign-out calls Refresh here, so the visible button changes only when
	/// Refresh is next called.
	/// </summary>
	protected void OnClickSignIn(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnSignIn.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendSignIn();
		Debug.Log("OnClickSignIn");
	}
	
	protected void OnClickSignOut(GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName())) return;
		if(lockButton) return;
		Utils.PlayClickAction(_btnSignOut.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendSignOut();
		Debug.Log("OnClickSignOut");
	}
	#endregion	
}
