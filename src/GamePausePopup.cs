/*
 * Pause popup for a running game, with music and effect toggles, a two-choice control-type group,
 * and exit, retry and continue buttons. The caller receives the outcome of these buttons through
 * callbacks passed to Initialize. Outside multi mode, opening the popup asks the ad manager to
 * show a mid ad, and each path that leaves the popup asks it to hide. Exit and retry do not act
 * directly: they open a yes/no MessagePopup, and only its yes branch runs the stored callback.
 * Continue, through the Yes button or the back key, hides the popup and then runs the continue
 * callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GamePausePopup : ViewBase
{
    protected Image _imgBg;
    protected Image _imgPopup;
    protected Toggle _btnBgm;
    protected Image _background;
    protected Image _checkmark;
    protected Toggle _btnEff;
    protected Image _background2;
    protected Image _checkmark2;
    protected Button _btnExit;
    protected Button _btnRetry;
    protected Button _btnYes;
    protected ToggleGroup _togglePanel;
    protected Toggle _toggle1;
    protected Toggle _toggle2;

    /// <summary>
    /// Callbacks supplied through Initialize's options. Keys absent from a later Initialize leave
    /// the callback from the earlier call in place.
    /// </summary>
    protected Consts.LambdaFunc _exitCallback;
    protected Consts.LambdaFunc _retryCallback;
    protected Consts.LambdaFunc _continueCallback;
    /// <summary>
    /// Also keeps its previous value when the "multi" key is absent, and it controls whether the
    /// mid ad is requested on open.
    /// </summary>
    protected bool _isMultiMode;

    public static string GetViewName()
    {
        return "GamePausePopup";
    }

    void Start()
    {
    }

    /// <summary>
    /// Runs on each Initialize; every event list is cleared before its handler is added, so
    /// reopening the popup does not duplicate listeners.
    /// </summary>
    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _imgPopup = transform.Find("imgPopup").GetComponent<Image>();
        _btnBgm = _imgPopup.transform.Find("btnBgm").GetComponent<Toggle>();
        _background = _btnBgm.transform.Find("Background").GetComponent<Image>();
        _checkmark = _background.transform.Find("Checkmark").GetComponent<Image>();
        _btnEff = _imgPopup.transform.Find("btnEff").GetComponent<Toggle>();
        _background2 = _btnEff.transform.Find("Background").GetComponent<Image>();
        _checkmark2 = _background2.transform.Find("Checkmark").GetComponent<Image>();
        _btnExit = _imgPopup.transform.Find("btnExit").GetComponent<Button>();
        _btnRetry = _imgPopup.transform.Find("btnRetry").GetComponent<Button>();
        _btnYes = _imgPopup.transform.Find("btnYes").GetComponent<Button>();
        _togglePanel = _imgPopup.transform.Find("TogglePanel").GetComponent<ToggleGroup>();
        _toggle1 = _togglePanel.transform.Find("Toggle1").GetComponent<Toggle>();
        _toggle2 = _togglePanel.transform.Find("Toggle2").GetComponent<Toggle>();

        _btnBgm.onValueChanged.RemoveAllListeners();
        _btnBgm.onValueChanged.AddListener((value) => { OnClickBgm(_btnBgm.gameObject); });
        _btnEff.onValueChanged.RemoveAllListeners();
        _btnEff.onValueChanged.AddListener((value) => { OnClickEff(_btnEff.gameObject); });
        _btnExit.onClick.RemoveAllListeners();
        _btnExit.onClick.AddListener(() => { OnClickExit(_btnExit.gameObject); });
        _btnRetry.onClick.RemoveAllListeners();
        _btnRetry.onClick.AddListener(() => { OnClickRetry(_btnRetry.gameObject); });
        _btnYes.onClick.RemoveAllListeners();
        _btnYes.onClick.AddListener(() => { OnClickYes(_btnYes.gameObject); });

        SetChildManually();
    }

    /// <summary>
    /// Toggle1 and Toggle2 share a ToggleGroup, so choosing one turns the other off, and both raise
    /// onValueChanged.
    /// </summary>
    void SetChildManually()
    {
        _toggle1.onValueChanged.RemoveAllListeners();
        _toggle1.onValueChanged.AddListener((value) => { OnClickController1(_toggle1.gameObject); });
        _toggle2.onValueChanged.RemoveAllListeners();
        _toggle2.onValueChanged.AddListener((value) => { OnClickController2(_toggle1.gameObject); });
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();
        
        // Each entry is read only if present; a value of the wrong type becomes null through the
        // as cast.
        if (options.ContainsKey("exit"))
        {
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }

        if (options.ContainsKey("retry"))
        {
            _retryCallback = options["retry"] as Consts.LambdaFunc;
        }

        if (options.ContainsKey("continue"))
        {
            _continueCallback = options["continue"] as Consts.LambdaFunc;
        }

        if (options.ContainsKey("multi"))
        {
            // Unboxing requires the "multi" value to be a boxed bool; any other type throws here.
            _isMultiMode = (bool)options["multi"];
        }

        MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn1");
        
        // Assigning isOn raises onValueChanged when the value differs, so the handlers may run
        // during setup; they write back the same stored value.
        _btnBgm.isOn = MonoSingleton<MainManager>.Instance.GetAudioBgm();
        _btnEff.isOn = MonoSingleton<MainManager>.Instance.GetAudioEff();
        // A control type of 0 selects Toggle1 and 1 selects Toggle2; any other value leaves both
        // toggles off.
        _toggle1.isOn = MonoSingleton<MainManager>.Instance.GetControlType() == 0;
        _toggle2.isOn = MonoSingleton<MainManager>.Instance.GetControlType() == 1;

        if (!_isMultiMode)
        {
            MonoSingleton<AdaptManager>.Instance.SendShowMidAd();
        }
    }

    public override void BackKeyAction()
    {
        // The back key skips the top-view and lock checks used by the buttons, and it requests
        // hiding the mid ad even in multi mode.
        MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        Utils.PlayClickSound("Sounds/SFX/Sn6");
        // Runs after Hide, so the continue callback depends on Initialize having received a
        // "continue" entry.
        _continueCallback();
    }

    protected void OnClickController1(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        // Ignores the event raised when the group turns this toggle off, so only the newly
        // selected toggle saves its control type and plays the click.
        if (!_toggle1.isOn)
        {
            return;
        }
        MonoSingleton<MainManager>.Instance.SetControlType(0);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
    }

    protected void OnClickController2(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        if (!_toggle2.isOn)
        {
            return;
        }
        MonoSingleton<MainManager>.Instance.SetControlType(1);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
    }

    protected void OnClickBgm(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        MonoSingleton<MainManager>.Instance.SetAudioBgm(_btnBgm.isOn);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
    }

    protected void OnClickEff(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        MonoSingleton<MainManager>.Instance.SetAudioEff(_btnEff.isOn);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
    }

    protected void OnClickExit(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnExit.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        // Builds the options for a yes/no MessagePopup; the "yes" and "no" entries are LambdaFunc
        // callbacks that the popup runs for each answer.
        Dictionary<string, object> messageOptions = new Dictionary<string, object>();
        messageOptions.Add("type", MessagePopupType.MP_TYPE_YESNO);
        messageOptions.Add("msg", MonoSingleton<TextManager>.Instance.GetText(TextList.GAME_END));
        messageOptions.Add("ads", true);
        messageOptions.Add("yes", new Consts.LambdaFunc(() =>
        {
            // Only the yes answer hides the mid ad and runs the exit callback. This popup is not
            // hidden here, so closing it is left to the callback.
            MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
            _exitCallback();
        }));
        // An empty "no" callback just dismisses the question and leaves the pause popup open and
        // active again.
        messageOptions.Add("no", new Consts.LambdaFunc(() =>
        {
        }));
        MonoSingleton<UIManager>.Instance.Show<MessagePopup>(messageOptions);

		Debug.Log("OnClickExit");
    }

    protected void OnClickRetry(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnRetry.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        Dictionary<string, object> messageOptions = new Dictionary<string, object>();
        messageOptions.Add("type", MessagePopupType.MP_TYPE_YESNO);
        messageOptions.Add("msg", MonoSingleton<TextManager>.Instance.GetText(TextList.GAME_RESTART));
        messageOptions.Add("ads", true);
        messageOptions.Add("yes", new Consts.LambdaFunc(() =>
        {
            MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
            // Same flow as exit: the mid ad is hidden and the retry callback runs only after the
            // player confirms.
            _retryCallback();
        }));
        messageOptions.Add("no", new Consts.LambdaFunc(() =>
        {
        }));
        MonoSingleton<UIManager>.Instance.Show<MessagePopup>(messageOptions);

		Debug.Log("OnClickRetry");
    }

    protected void OnClickYes(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        Utils.PlayClickAction(_btnYes.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn6");

        // Hides the ad, then this view, and then resumes through the continue callback, in the
        // same order as the back key.
        MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        _continueCallback();

        Debug.Log("OnClickYes");
    }
}
