/*
 * Shows a settings popup that slides in from the left. It mirrors the saved music and effect
 * settings in two toggles and routes its buttons to outside actions: social pages, reward, review,
 * help, share and a GDPR popup. Initialize rebinds every child and handler through SetChild, then
 * starts the slide-and-fade intro while lockButton is held. It then loads the toggle states and
 * calls Refresh for labels and button visibility. Every handler first checks that this popup is
 * the top view and that lockButton is clear, so taps under another popup or during the intro do
 * nothing.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameOptionPopup : ViewBase
{
    /// <summary>
    /// Child references filled by name in SetChild; if any named object is missing from the
    /// hierarchy, Find returns null and the following GetComponent call throws.
    /// </summary>
    protected Button _btnBg;
    protected RawImage _imgPopup;
    protected Text _lblVersion;
    protected Text _lblSoundLic;
    protected Button _btnGameOption;
    protected Toggle _btnBgm;
    protected Toggle _btnEff;
    protected Button _btnFacebook;
    protected Button _btnYoutube;
    protected Button _btnReward;
    protected Text _lblReward;
    protected Button _btnReview;
    protected Button _btnHelp;
    protected Button _btnShare;

    // GDPR btn
    protected Button _btnGdpr;

    // Animation
	protected float _aniTime = 0.5f;

    /// <summary>
    /// Name passed to UIManager's IsTopView and Hide to identify this popup in every handler and
    /// close path.
    /// </summary>
    public static string GetViewName()
    {
        return "GameOptionPopup";
    }

    void Start()
    {
    }

    protected override void SetChild()
    {
        // Most controls are looked up under imgPopup, and lblReward under btnReward, so the
        // prefab's nesting must match these paths exactly.
        _btnBg = transform.Find("btnBg").GetComponent<Button>();
        _imgPopup = transform.Find("imgPopup").GetComponent<RawImage>();
        _lblVersion = _imgPopup.transform.Find("lblVersion").GetComponent<Text>();
        _lblSoundLic = _imgPopup.transform.Find("lblSoundLic").GetComponent<Text>();
        _btnGameOption = _imgPopup.transform.Find("btnGameOption").GetComponent<Button>();
        _btnBgm = _imgPopup.transform.Find("btnBgm").GetComponent<Toggle>();
        _btnEff = _imgPopup.transform.Find("btnEff").GetComponent<Toggle>();
        _btnFacebook = _imgPopup.transform.Find("btnFacebook").GetComponent<Button>();
        _btnYoutube = _imgPopup.transform.Find("btnYoutube").GetComponent<Button>();
        _btnReward = _imgPopup.transform.Find("btnReward").GetComponent<Button>();
        _lblReward = _btnReward.transform.Find("lblReward").GetComponent<Text>();
        _btnReview = _imgPopup.transform.Find("btnReview").GetComponent<Button>();
        _btnHelp = _imgPopup.transform.Find("btnHelp").GetComponent<Button>();
        _btnShare = _imgPopup.transform.Find("btnShare").GetComponent<Button>();
        _btnGdpr = _imgPopup.transform.Find("btnGdpr").GetComponent<Button>();
        
        // SetChild runs on every Initialize, so clearing runtime listeners before adding keeps
        // repeated opens from stacking duplicate handlers on the same button.
        _btnBg.onClick.RemoveAllListeners();
        _btnBg.onClick.AddListener(() => { OnClickBg(_btnBg.gameObject); });
        _btnGameOption.onClick.RemoveAllListeners();
        _btnGameOption.onClick.AddListener(() => { OnClickGameOption(_btnGameOption.gameObject); });
        _btnFacebook.onClick.RemoveAllListeners();
        _btnFacebook.onClick.AddListener(() => { OnClickFacebook(_btnFacebook.gameObject); });
        _btnYoutube.onClick.RemoveAllListeners();
        _btnYoutube.onClick.AddListener(() => { OnClickYoutube(_btnYoutube.gameObject); });
        _btnReward.onClick.RemoveAllListeners();
        _btnReward.onClick.AddListener(() => { OnClickReward(_btnReward.gameObject); });
        _btnReview.onClick.RemoveAllListeners();
        _btnReview.onClick.AddListener(() => { OnClickReview(_btnReview.gameObject); });
        _btnHelp.onClick.RemoveAllListeners();
        _btnHelp.onClick.AddListener(() => { OnClickHelp(_btnHelp.gameObject); });
        _btnShare.onClick.RemoveAllListeners();
        _btnShare.onClick.AddListener(() => { OnClickShare(_btnShare.gameObject); });
        _btnGdpr.onClick.RemoveAllListeners();
        _btnGdpr.onClick.AddListener(() => { OnClickGdpr(_btnGdpr.gameObject); });

        SetChildManually();
    }

    /// <summary>
    /// The toggles report through onValueChanged rather than onClick, so their handlers run on
    /// every value change, including changes made from code.
    /// </summary>
    void SetChildManually()
    {
        _btnBgm.onValueChanged.RemoveAllListeners();
        _btnBgm.onValueChanged.AddListener((value) => { OnClickBgm(_btnBgm.gameObject); });
        _btnEff.onValueChanged.RemoveAllListeners();
        _btnEff.onValueChanged.AddListener((value) => { OnClickEff(_btnBgm.gameObject); });
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        // Skips the intro if a tween on the panel is already running, such as a close still in
        // progress, so two moves never fight over the same transform.
        if (!DOTween.IsTweening(_imgPopup.transform))
        {
            // Holds input until the slide-in completes; the OnComplete callback below releases it.
            lockButton = true;
            _imgPopup.transform.localPosition = new Vector3(-912.0f, 0.0f, 0.0f);
            // The move is relative: starting from x = -912, the offset is -350 - (-912) = 562, so
            // the panel ends at x = -350 after _aniTime seconds.
            _imgPopup.transform.DOLocalMoveX(-350.0f - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() =>
            {
                lockButton = false;
            });
            // The dim background starts fully transparent and fades to alpha 240/256 = 0.9375 over
            // the same duration as the slide.
            _btnBg.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            _btnBg.GetComponent<Image>().DOFade(240.0f / 256.0f, _aniTime);
        }

        // Setting isOn raises onValueChanged when the value differs, but the handlers return early
        // while lockButton is set, so loading the state does not write it back or play a click.
        _btnBgm.isOn = MonoSingleton<MainManager>.Instance.GetAudioBgm();
        _btnEff.isOn = MonoSingleton<MainManager>.Instance.GetAudioEff();
        // ChangeSocialMedia is called before Refresh, and Refresh reads GetSocialMedia to decide
        // which social button to show.
        MonoSingleton<MainManager>.Instance.ChangeSocialMedia();

        Refresh();
    }

    public override void BackKeyAction()
    {
        // Closing is ignored while another view is on top or input is locked; otherwise it plays
        // the same slide-out used by the background and options buttons.
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickSound("Sounds/SFX/Sn6");
        if (!DOTween.IsTweening(_imgPopup.transform))
        {
            _lockButton = true;
            // Relative move back to x = -912: from the open position -350, the offset is -562. The
            // view is hidden only when the tween completes.
            _imgPopup.transform.DOLocalMoveX(-912.0f - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() =>
            {
                MonoSingleton<UIManager>.Instance.Hide(GetViewName());
            });
            _btnBg.GetComponent<Image>().DOFade(0.0f, _aniTime);
        }
    }

	/// <summary>
	/// Public so it can be called again while the popup is open; it only reads current values from
	/// the managers and does not touch the toggles.
	/// </summary>
	public void Refresh()
	{
        _btnGdpr.gameObject.SetActive(GdprManager.Instance.isGDPROptionBtnOn);
        
        // A social media value of 0 shows only the YouTube button and 1 shows only Facebook; any
        // other value hides both.
        _btnYoutube.gameObject.SetActive(MonoSingleton<MainManager>.Instance.GetSocialMedia() == 0);
        _btnFacebook.gameObject.SetActive(MonoSingleton<MainManager>.Instance.GetSocialMedia() == 1);
        // The reward button's label shows the device uuid from MainManager rather than fixed text.
        _lblReward.text = MonoSingleton<MainManager>.Instance.uuid;
        _lblVersion.text = MonoSingleton<MainManager>.Instance.appVersion;
        _lblSoundLic.text = MonoSingleton<TextManager>.Instance.GetText(TextList.SOUND_LIC);
        _btnShare.gameObject.SetActive(true);
	}

	protected void OnClickBgm(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        // The toggle has already changed when this runs, so isOn holds the new state that gets
        // saved.
        MonoSingleton<MainManager>.Instance.SetAudioBgm(_btnBgm.isOn);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
    }

	protected void OnClickEff(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        MonoSingleton<MainManager>.Instance.SetAudioEff(_btnEff.isOn);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
    }

	protected void OnClickBg(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnBg.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn6");
        // The tween check keeps repeated taps during an ongoing animation from starting a second
        // slide-out.
        if (!DOTween.IsTweening(_imgPopup.transform))
        {
            _lockButton = true;
            _imgPopup.transform.DOLocalMoveX(-912.0f - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() =>
            {
                MonoSingleton<UIManager>.Instance.Hide(GetViewName());
            });
            _btnBg.GetComponent<Image>().DOFade(0.0f, _aniTime);
        }

		Debug.Log("OnClickBg");
	}

	protected void OnClickGameOption(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnGameOption.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn6");
        if (!DOTween.IsTweening(_imgPopup.transform))
        {
            _lockButton = true;
            _imgPopup.transform.DOLocalMoveX(-912.0f - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() =>
            {
                MonoSingleton<UIManager>.Instance.Hide(GetViewName());
            });
            _btnBg.GetComponent<Image>().DOFade(0.0f, _aniTime);
        }
		
        Debug.Log("OnClickGameOption");
	}

	protected void OnClickFacebook(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnFacebook.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<AdaptManager>.Instance.SendFacebook();

        Debug.Log("OnClickFacebook");
	}

	protected void OnClickYoutube(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnYoutube.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<AdaptManager>.Instance.SendYoutube();

        Debug.Log("OnClickYoutube");
	}

	protected void OnClickReward(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnReward.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<AdaptManager>.Instance.SendReward();

		Debug.Log("OnClickReward");
	}

	protected void OnClickReview(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnReview.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<AdaptManager>.Instance.SendReview(MonoSingleton<MainManager>.Instance.packageName);

		Debug.Log("OnClickReview");
	}

	protected void OnClickHelp(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnHelp.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<AdaptManager>.Instance.SendHelp();

		Debug.Log("OnClickHelp");
	}

	protected void OnClickShare(GameObject go)
	{
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnShare.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<AdaptManager>.Instance.SendShare();

		Debug.Log("OnClickShare");
	}

    protected void OnClickGdpr(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        // Unlike the other buttons, this one animates the GameObject passed in, which the listener
        // sets to _btnGdpr's own object.
        Utils.PlayClickAction(go.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        // Opens the GDPR popup on top of this one. While it is shown, IsTopView fails here, so
        // this popup's buttons stay inert.
        MonoSingleton<UIManager>.Instance.Show<GdprPopup> ();

        Debug.Log("OnClickGdpr");
    }
}
