/*
 * Shows the end-of-game result popup for stage, challenge and multiplayer modes, and drives its
 * reward animation. Initialize must run first: it calls SetChild to bind the UI children and
 * button handlers, reads the options dictionary into fields, and switches panels, title sprite and
 * sounds by game mode. For stage and challenge it then builds a reward strip through
 * RewardAnimation, where one tween scrolls the road grid and another slides the item panel past
 * the car, and each item the car touches adds gold through Refresh_Gold. The star, road and gold
 * tweens are kept in fields so Refresh_RewardBtns and Refresh_Gold can check or kill them. The
 * button handlers hide the popup and invoke the exit, retry or next callbacks passed in the
 * options; in multiplayer, retry sends a rematch request instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameResultPopup : ViewBase
{
    /// <summary>
    /// Hides the base view's static name with this popup's own key, which the UIManager Hide and
    /// IsTopView calls here use to find this view.
    /// </summary>
    new public static string GetViewName()
    {
        return "GameResultPopup";
    }

    protected Image _imgBg;
    protected Transform _pnlRewardBtn;
    protected Button _btnVideoReward;
    protected Image _imgPopup;
    protected Image _imgTitle;
    protected Image _imgGold;
    protected Text _lblGold;

    // win only
    protected RectTransform _pnlStage_win;
    protected List<Image> _imgStar;
    protected List<Image> _imgBgStar;
    protected Button _btnShare1;

    // lose only
    protected RectTransform _pnlStage_lose;
    protected Text _lblMission;

    //challenge only
    protected RectTransform _pnlChallenge;
    protected Text _lblChallenge;
    protected Button _btnShare2;

    //multi only
    protected RectTransform _pnlMulti;
    protected Image _imgPanel1;
    protected Image _imgResult1;
    protected Image _imgFlag1;
    protected Text _lblName1;
    protected Image _imgReward1;
    protected Text _lblReward1;
    protected Image _imgPanel2;
    protected Image _imgResult2;
    protected Image _imgFlag2;
    protected Text _lblName2;

    protected Transform _pnlBtns;
    protected Button _btnExit;
    protected Button _btnRetry;
    protected Button _btnContinue;
    protected Text _lblContinue;
    protected Button _btnNext;

    // win
    protected RectTransform _pnlReward;
    protected GridLayoutGroup _grdRoad;
    protected RectTransform _pnlItem;
    protected Image _imgCar;
    protected Image _imgTire1;
    protected Image _imgTire2;


    /// <summary>
    /// Gold passed in; shown on the label at once on a stage win and in challenge mode.
    /// </summary>
    protected int _gold;
    protected int _gold2;
    /// <summary>
    /// Stars already earned (shown without animation) and the new star total (stars from _star up
    /// to _star2 animate in); _imgStar has three entries, so both must stay within 0..3.
    /// </summary>
    protected int _star;
    protected int _star2;
    /// <summary>
    /// Start and end points of the reward strip on a stage win, multiplied by the distance factor
    /// in RewardAnimation.
    /// </summary>
    protected int _reward;
    protected int _reward2;
    /// <summary>
    /// Gold cost of continuing after a stage loss; the continue button shows only when the user has
    /// at least this much.
    /// </summary>
    protected int _continueGold;

    protected bool _isRealMulti;
    protected bool _isTimeReward;
    /// <summary>
    /// Defaults to true, so a popup opened without a "win" option behaves as a win.
    /// </summary>
    protected bool _isWin = true;
    protected string _mission = string.Empty;
    protected string _name1 = string.Empty;
    protected string _nation1 = string.Empty;
    protected string _name2 = string.Empty;
    protected string _nation2 = string.Empty;

    /// <summary>
    /// Kept so a running count-up can be completed before a new one starts, and so
    /// Refresh_RewardBtns can ask whether the star and road animations are still playing.
    /// </summary>
    protected Tweener tweener_gold = null;
    protected Sequence sequence_star = null;
    protected Tweener tweener_road1 = null;
    protected Tweener tweener_road2 = null;

    /// <summary>
    /// Set from the options; BackKeyAction and the click handlers invoke these without a null
    /// check, so the matching key must be supplied for any button the mode can reach.
    /// </summary>
    protected Consts.LambdaFunc _exitCallback = null;
    protected Consts.LambdaFunc _retryCallback = null;
    protected Consts.LambdaFunc _nextCallback = null;

    protected GameMode _gameMode;

    // Use this for initialization
    void Start()
    {
    }

    //free//***************************************************************
    protected override void SetChild()
    {
        // Every child is found by a fixed hierarchy name; if a name is missing, Find returns null
        // and the following GetComponent throws.
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _pnlRewardBtn = transform.Find("pnlRewardBtn");
        _btnVideoReward = _pnlRewardBtn.transform.Find("btnVideoReward").GetComponent<Button>();
        _imgPopup = transform.Find("imgPopup").GetComponent<Image>();
        _imgTitle = _imgPopup.transform.Find("imgTitle").GetComponent<Image>();
        _imgGold = _imgPopup.transform.Find("imgGold").GetComponent<Image>();
        _lblGold = _imgGold.transform.Find("lblGold").GetComponent<Text>();

        // win only
        _pnlStage_win = transform.Find("pnlStage_Win").GetComponent<RectTransform>();
        // Exactly three stars and three star backgrounds are looked up, named imgStar1..3 and
        // imgBgStar1..3.
        _imgStar = new List<Image>();
        for (int i = 0; i < 3; ++i)
        {
            _imgStar.Add(_pnlStage_win.transform.Find(string.Format("imgStar{0}", i + 1)).GetComponent<Image>());
        }
        _imgBgStar = new List<Image>();
        for (int i = 0; i < 3; ++i)
        {
            _imgBgStar.Add(_pnlStage_win.transform.Find(string.Format("imgBgStar{0}", i + 1)).GetComponent<Image>());
        }
        _btnShare1 = _pnlStage_win.transform.Find("btnShare1").GetComponent<Button>();

        // lose only
        _pnlStage_lose = transform.Find("pnlStage_Lose").GetComponent<RectTransform>();
        _lblMission = _pnlStage_lose.Find("lblMission").GetComponent<Text>();

        //challenge only
        _pnlChallenge = transform.Find("pnlChallenge").GetComponent<RectTransform>();
        _lblChallenge = _pnlChallenge.Find("lblChallenge").GetComponent<Text>();
        _btnShare2 = _pnlChallenge.transform.Find("btnShare2").GetComponent<Button>();

        //multi only
        _pnlMulti = transform.Find("pnlMulti").GetComponent<RectTransform>();
        _imgPanel1 = _pnlMulti.Find("imgPanel1").GetComponent<Image>();
        _imgResult1 = _imgPanel1.transform.Find("imgResult1").GetComponent<Image>();
        _imgFlag1 = _imgPanel1.transform.Find("imgFlag1").GetComponent<Image>();
        _lblName1 = _imgPanel1.transform.Find("lblName1").GetComponent<Text>();
        _imgReward1 = _imgPanel1.transform.Find("imgReward1").GetComponent<Image>();
        _lblReward1 = _imgReward1.transform.Find("lblReward1").GetComponent<Text>();

        _imgPanel2 = _pnlMulti.Find("imgPanel2").GetComponent<Image>();
        _imgResult2 = _imgPanel2.transform.Find("imgResult2").GetComponent<Image>();
        _imgFlag2 = _imgPanel2.transform.Find("imgFlag2").GetComponent<Image>();
        _lblName2 = _imgPanel2.transform.Find("lblName2").GetComponent<Text>();

        _pnlBtns = transform.Find("pnlBtns");
        _btnExit = _pnlBtns.Find("btnExit").GetComponent<Button>();
        _btnRetry = _pnlBtns.Find("btnRetry").GetComponent<Button>();
        _btnContinue = _pnlBtns.Find("btnContinue").GetComponent<Button>();
        _lblContinue = _btnContinue.transform.Find("lblContinue").GetComponent<Text>();
        _btnNext = _pnlBtns.Find("btnNext").GetComponent<Button>();

        // win
        _pnlReward = transform.Find("pnlReward").GetComponent<RectTransform>();
        _grdRoad = _pnlReward.transform.Find("grdRoad").GetComponent<GridLayoutGroup>();
        _pnlItem = _pnlReward.transform.Find("pnlItem").GetComponent<RectTransform>();
        _imgCar = _pnlReward.transform.Find("imgCar").GetComponent<Image>();
        _imgTire1 = _pnlReward.transform.Find("imgTire1").GetComponent<Image>();
        _imgTire2 = _pnlReward.transform.Find("imgTire2").GetComponent<Image>();

        // The share and video-reward buttons start hidden; Refresh_RewardBtns keeps the reward
        // panel hidden afterwards.
        _btnShare1.gameObject.active = false;
        _btnShare2.gameObject.active = false;
        _btnVideoReward.gameObject.active = false;

        // Initialize calls SetChild each time, so listeners are removed before adding, which stops
        // handlers from stacking on a reused popup.
        _btnExit.onClick.RemoveAllListeners();
        _btnExit.onClick.AddListener(() => { OnClickExit(_btnExit.gameObject); });
        _btnVideoReward.onClick.RemoveAllListeners();
        _btnVideoReward.onClick.AddListener(() => { OnClickVideoReward(_btnVideoReward.gameObject); });
        _btnShare1.onClick.RemoveAllListeners();
        _btnShare1.onClick.AddListener(() => { OnClickShare(_btnShare1.gameObject); });
        _btnShare2.onClick.RemoveAllListeners();
        _btnShare2.onClick.AddListener(() => { OnClickShare(_btnShare2.gameObject); });
        _btnRetry.onClick.RemoveAllListeners();
        _btnRetry.onClick.AddListener(() => { OnClickRetry(_btnRetry.gameObject); });
        _btnContinue.onClick.RemoveAllListeners();
        // The continue button (stage loss) and the next button (stage win) both route to
        // OnClickNext and so to the same next callback.
        _btnContinue.onClick.AddListener(() => { OnClickNext(_btnContinue.gameObject); });
        _btnNext.onClick.RemoveAllListeners();
        _btnNext.onClick.AddListener(() => { OnClickNext(_btnNext.gameObject); });
        SetChildManually();
    }

    private void SetChildManually()
    {
        // Picks the localized ad sprite by using the MainManager language enum's integer value as
        // an index into languageStrList.
        _btnVideoReward.image.sprite = Resources.Load<Sprite>("Sprites/02_common/ad_reward/ad_reward_" + Consts.MetaInfo.languageStrList[(int)MonoSingleton<MainManager>.Instance.language]);
    }

    // ************************** Public Function *************************** \\
    public override void Initialize(Dictionary<string, object> options)
    {
        // Children must be bound before anything below touches them.
        SetChild();

        // params

        // mode
        if (options.ContainsKey("mode"))
        {
            // Each option is optional and a missing key keeps the field's default; a present key
            // must hold exactly the boxed type cast here, or the unboxing cast throws
            // InvalidCastException.
            _gameMode = (GameMode)options["mode"];
        }
        // win
        if (options.ContainsKey("win"))
        {
            _isWin = (bool)options["win"];
        }
        // gold
        if (options.ContainsKey("gold"))
        {
            _gold = (int)options["gold"];
        }
        // gold2
        if (options.ContainsKey("gold2"))
        {
            _gold2 = (int)options["gold2"];
        }
        // star
        if (options.ContainsKey("star"))
        {
            _star = (int)options["star"];
        }
        // star2
        if (options.ContainsKey("star2"))
        {
            _star2 = (int)options["star2"];
        }
        // reward
        if (options.ContainsKey("reward"))
        {
            _reward = (int)options["reward"];
        }
        // reward2
        if (options.ContainsKey("reward2"))
        {
            _reward2 = (int)options["reward2"];
        }
        // mission
        if (options.ContainsKey("mission"))
        {
            _mission = (string)options["mission"];
        }
        // continue
        if (options.ContainsKey("continue"))
        {
            _continueGold = (int)options["continue"];
        }
        // isRealMulti
        if (options.ContainsKey("isRealMulti"))
        {
            _isRealMulti = (bool)options["isRealMulti"];
        }
        // name1
        if (options.ContainsKey("name1"))
        {
            _name1 = (string)options["name1"];
        }
        // nation1
        if (options.ContainsKey("nation1"))
        {
            _nation1 = (string)options["nation1"];
        }
        // name2
        if (options.ContainsKey("name2"))
        {
            _name2 = (string)options["name2"];
        }
        // nation2
        if (options.ContainsKey("nation2"))
        {
            _nation2 = (string)options["nation2"];
        }
        // exit
        if (options.ContainsKey("exit"))
        {
            // The callbacks are read with "as", so a value of another type leaves the field null
            // instead of throwing here.
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }
        // retry
        if (options.ContainsKey("retry"))
        {
            _retryCallback = options["retry"] as Consts.LambdaFunc;
        }
        // next
        if (options.ContainsKey("next"))
        {
            _nextCallback = options["next"] as Consts.LambdaFunc;
        }

        _isTimeReward = MonoSingleton<MainManager>.Instance.GetCanGetTimeReward();

        MonoSingleton<MainManager>.Instance.SetVideoAds(true);

        // sfx
        MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn1");

        // stage
        if (_gameMode == GameMode.GM_STAGE)
        {
            if (_isWin)
            {
                Debug.Log("GameResultPopup Initialize  GM_STAGE Win");
                _imgTitle.gameObject.SetActive(true);
                _imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_clear");
                _imgTitle.SetNativeSize();

                _imgGold.gameObject.SetActive(true);

                // win only
                _pnlStage_win.gameObject.SetActive(true);
                _pnlStage_lose.gameObject.SetActive(false);
                _pnlReward.gameObject.SetActive(true);
                _pnlChallenge.gameObject.SetActive(false);
                _pnlMulti.gameObject.SetActive(false);
                _btnNext.gameObject.SetActive(true);
                _btnContinue.gameObject.SetActive(false);

                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn18");

                // Stars below _star appear at once, stars from _star up to _star2 animate in, and
                // stars from _star2 to 3 are hidden. Example: _star 1, _star2 3 shows star 0 at
                // once, and stars 1 and 2 start after delays of 0.3 s and 0.5 s.
                for (int i = 0; i < _star; i++)
                {
                    _imgStar[i].gameObject.SetActive(true);
                }
                for (int i = _star; i < _star2; i++)
                {
                    _imgStar[i].gameObject.SetActive(true);

                    // A new sequence is made per animated star and assigned to the same field, so
                    // the field keeps the last one made and PlayAnimation plays that one.
                    sequence_star = DOTween.Sequence();
                    // With SetRelative the steps are offsets: scale jumps up by 3 and alpha drops
                    // by 1 instantly, then after the delay alpha rises by 1 over 0.5 s while scale
                    // falls by 3 over 0.25 s, back to the start values; when the scale-down ends,
                    // a sound plays and the reward buttons refresh.
                    sequence_star.Append(_imgStar[i].transform.DOScale(Vector3.one * 3f, 0f)).
                        Append(_imgStar[i].DOFade(-1f, 0f)).AppendInterval(i * 0.2f + 0.1f).
                        Append(_imgStar[i].DOFade(1f, 0.5f)).Join(_imgStar[i].transform.DOScale(-Vector3.one * 3f, 0.25f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn14");
                        Refresh_RewardBtns();
                    }));
                    // SetUpdate(true) makes the sequence run on unscaled time, so it still plays
                    // if Time.timeScale is 0.
                    sequence_star.SetRelative().SetUpdate(true);
                }
                for (int i = _star2; i < 3; i++)
                {
                    _imgStar[i].gameObject.SetActive(false);
                }
                // The reward item list is copied and then appended to itself, making the strip
                // twice as long; count is read before the loop because reading Count inside it
                // would keep growing with each Add and never end.
                List<Vector2> listReward = new List<Vector2>(Consts.MetaInfo.RewardItemList);
                int count = listReward.Count;
                for (int i = 0; i < count; i++)
                {
                    listReward.Add(listReward[i]);
                }
                // Distance factor 5 and speed 100 per second: with _reward 10 and _reward2 30 the
                // strip moves (30 - 10) * 5 = 100 units in 1 second.
                RewardAnimation(5f, _reward, _reward2, 100f, listReward);
                Refresh_Gold(_gold);
            }
            else
            {
                Debug.Log("GameResultPopup Initialize  GM_STAGE lose");
                _imgTitle.gameObject.SetActive(true);
                _imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_fail");
                _imgTitle.SetNativeSize();

                _imgGold.gameObject.SetActive(true);

                // lose only
                _pnlStage_win.gameObject.SetActive(false);
                _pnlStage_lose.gameObject.SetActive(true);
                _pnlReward.gameObject.SetActive(false);
                _pnlChallenge.gameObject.SetActive(false);
                _pnlMulti.gameObject.SetActive(false);
                _btnNext.gameObject.SetActive(false);

                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn19");

                // The continue button appears only when the user can afford _continueGold; its
                // price label is set either way.
                if (MonoSingleton<MainManager>.Instance.GetUserGold() >= _continueGold)
                {
                    _btnContinue.gameObject.SetActive(true);
                }
                else
                {
                    _btnContinue.gameObject.SetActive(false);
                }
                _lblContinue.text = _continueGold.ToString();
                _lblMission.text = _mission;
                // After a loss the gold label shows the user's current gold rather than the
                // passed-in _gold.
                Refresh_Gold(MonoSingleton<MainManager>.Instance.GetUserGold());
            }
        }
        // challenge
        else if (_gameMode == GameMode.GM_CHALLENGE)
        {
            Debug.Log("GameResultPopup Initialize  GM_CHALLENGE ");
            _imgTitle.gameObject.SetActive(true);
            _imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_result");
            _imgTitle.SetNativeSize();

            _imgGold.gameObject.SetActive(true);

            _pnlStage_win.gameObject.SetActive(false);
            _pnlStage_lose.gameObject.SetActive(false);
            _pnlReward.gameObject.SetActive(true);
            _pnlChallenge.gameObject.SetActive(true);
            _pnlMulti.gameObject.SetActive(false);
            _btnNext.gameObject.SetActive(false);
            _btnContinue.gameObject.SetActive(false);

            _lblChallenge.text = _mission;

            // sfx
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn18");

            // A non-numeric mission string leaves mission at 0 because TryParse fails.
            int mission = 0;
            int.TryParse(_mission, out mission);

            List<Vector2> listReward = new List<Vector2>();
            // Builds mission + 5 rewards whose value grows by challengeReward per step, each 20
            // units wide. The strip moves 20 * mission * 5 = 100 * mission units and each item is
            // 20 * 5 = 100 apart, so the car passes about mission items. Example: mission 3 gives
            // 8 items and a 300-unit run taking 3 seconds.
            for (int i = 0; i < mission + 5; i++)
            {
                listReward.Add(new Vector2(Consts.MetaInfo.challengeReward * (i + 1), 20f));
            }

            RewardAnimation(5f, 0, 20 * mission, 100f, listReward);

            Refresh_Gold(_gold);
        }
        // multi
        else if (_gameMode == GameMode.GM_MULTI)
        {
            Debug.Log("GameResultPopup Initialize  GM_MULTI ");
            _imgTitle.gameObject.SetActive(false);

            _imgGold.gameObject.SetActive(false);

            _pnlStage_win.gameObject.SetActive(false);
            _pnlStage_lose.gameObject.SetActive(false);
            _pnlReward.gameObject.SetActive(false);
            _pnlChallenge.gameObject.SetActive(false);
            _pnlMulti.gameObject.SetActive(true);
            _btnNext.gameObject.SetActive(false);
            _btnContinue.gameObject.SetActive(false);

            // Flags are loaded by nation code under Sprites/flag; an unknown code leaves the
            // sprite null.
            _imgFlag1.sprite = Resources.Load<Sprite>("Sprites/flag/" + _nation1);
            _lblName1.text = _name1;
            _imgFlag2.sprite = Resources.Load<Sprite>("Sprites/flag/" + _nation2);
            _lblName2.text = _name2;

            // Sets whether retry can be pressed before the result is shown.
            Refresh_Multi();

            // Panel 1 is this player: on a win it shows the win text, the opponent panel shows
            // lose, and the reward badge shows multiReward; on a loss the texts swap and the badge
            // is hidden.
            if (_isWin)
            {
                // sfx
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn18");

                _imgResult1.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_win");
                _imgResult2.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_lose");

                _imgReward1.gameObject.SetActive(true);
                _lblReward1.text = Consts.MetaInfo.multiReward.ToString();
            }
            else
            {
                // sfx
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn19");

                _imgResult1.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_lose");
                _imgResult2.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_win");

                _imgReward1.gameObject.SetActive(false);
            }
        }

        // In multiplayer no reward animation is built; PlayAnimation plays the star sequence and
        // both road tweens through their fields.
        PlayAnimation();
        Refresh_RewardBtns();
    }

    /// <summary>
    /// Does what the exit button does, but skips the top-view and lockButton checks and does not
    /// send the multiplayer exit message.
    /// </summary>
    public override void BackKeyAction()
    {
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        // click sound
        Utils.PlayClickSound("Sounds/SFX/Sn6");

        _exitCallback();
    }

    // mode2
    public void Refresh_Multi()
    {
        if (_gameMode == GameMode.GM_MULTI)
        {
            // Retry works only in a real multiplayer match, and only while this player has not yet
            // asked for a rematch and the opponent has not disconnected; OnClickRetry calls this
            // after setting the rematch flag, which greys out the button.
            _btnRetry.interactable = _isRealMulti && MonoSingleton<MainManager>.Instance.multiMyRematch == false && MonoSingleton<MainManager>.Instance.multiEnemyDisconnect == false;
        }
    }

    /// <summary>
    /// Called at the start, when a star finishes animating, when each road tween completes and
    /// after a video ad.
    /// </summary>
    public void Refresh_RewardBtns()
    {
        Debug.Log("GameResultPopup Refresh_RewardBtns  ");
        if (_gameMode == GameMode.GM_MULTI)
        {
            _pnlRewardBtn.gameObject.SetActive(false);

            return;
        }

        // Reports whether any star or road tween is still running, only for the log line; the
        // reward panel and video button are hidden either way.
        bool isAnimating = (sequence_star != null && sequence_star.IsPlaying()) || (tweener_road1 != null && tweener_road1.IsPlaying()) || (tweener_road2 != null && tweener_road2.IsPlaying());
        Debug.Log("GameResultPopup Refresh_RewardBtns isAnimating :" + isAnimating);
        _pnlRewardBtn.gameObject.active = false;
        _btnVideoReward.gameObject.active = false;
    }

    /// <summary>
    /// Immediate mode writes the given value onto the label. The animated mode adds gold to the
    /// number now on the label, counting up over 0.2 s. Example: label "120", gold 30 counts 120 to
    /// 150.
    /// </summary>
    public void Refresh_Gold(int gold, bool isImmidiatly = true)
    {
        if (isImmidiatly)
        {
            _lblGold.text = gold.ToString();
        }
        else
        {
            if (tweener_gold != null && tweener_gold.IsPlaying())
            {
                // Kill(true) completes the running count-up, so its OnComplete writes the final
                // value before the label is parsed below; without it, a half-finished number would
                // become the new base.
                tweener_gold.Kill(true);
            }

            // The label must hold an integer here, or int.Parse throws.
            int originGold = int.Parse(_lblGold.text);
            tweener_gold = DOTween.To(() => originGold, x => originGold = x, originGold + gold, 0.2f).SetEase(Ease.Linear).SetUpdate(true).OnUpdate(() =>
            {
                _lblGold.text = originGold.ToString();
            }).OnComplete(() =>
            {
                _lblGold.text = originGold.ToString();
            });
        }
    }
    //free//***************************************************************

    //reward
    private void RewardAnimation(float magDistance_p, float startPoint_p, float endPoint_p, float velocity_p, IEnumerable<Vector2> rewardList_p)
    {
        List<Vector2> rewardList = new List<Vector2>(rewardList_p);
        //part
        float itemMoveDistance = (endPoint_p - startPoint_p) * magDistance_p;
        // road
        float roadDistance = 0;

        // Resets the road scroll so a second run starts from the same grid position.
        _grdRoad.padding.left = 0;
        // tweener_road1
        tweener_road1 = DOTween.To(() => roadDistance, x => roadDistance = x, itemMoveDistance, itemMoveDistance / velocity_p).SetEase(Ease.Linear).SetUpdate(true).OnUpdate(() =>
        {
            // The road sound loops by being restarted whenever it is not already playing;
            // OnComplete stops it.
            if (MonoSingleton<AudioManager>.Instance.IsPlayingSFX("Sounds/SFX/Sn15") == false)
            {
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn15");
            }

            // Shifting the left padding by the distance modulo the cell width makes the tiles
            // appear to scroll without end. Example: cell width 64 and distance 150 give a padding
            // of -22.
            _grdRoad.padding.left = (int)roadDistance % (int)_grdRoad.cellSize.x * -1;
            // Turning the grid off and on again forces it to rebuild its layout with the new
            // padding.
            _grdRoad.gameObject.SetActive(false);
            _grdRoad.gameObject.SetActive(true);
        }).OnComplete(() =>
        {
            Refresh_RewardBtns();

            // stopsound.
            MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn15");
        });

  
        // The first child of _pnlItem is the moving panel; its first two children are the item and
        // gold templates that the reward entries are copied from.
        Transform panel = _pnlItem.GetChild(0).transform;

        GameObject obj_item = panel.GetChild(0).gameObject;
        GameObject obj_gold = panel.GetChild(1).gameObject;

        // The templates are enabled while they are cloned so the copies are created active, then
        // disabled again so they never show.
        obj_item.SetActive(true);
        obj_gold.SetActive(true);

     
        float width = 0;
        for (int i = 0; i < rewardList.Count; i++)
        {
            // Each item sits at the running total of width * magDistance. Example: widths of 20
            // with factor 5 put items at x 100, 200, 300.
            width += rewardList[i].y * magDistance_p;
            GameObject instance = null;
            // In stage mode, rewards whose value is under 10 use the gold template and the rest
            // use the item template; other modes always use the item template.
            if (rewardList[i].x < 10 && _gameMode == GameMode.GM_STAGE)
                instance = Instantiate(obj_gold, panel);
            else
                instance = Instantiate(obj_item, panel);
            instance.transform.GetChild(0).GetComponent<Text>().text = $"{rewardList[i].x}";
            instance.transform.localPosition = new Vector2(width, 0);
        }

        obj_item.SetActive(false);
        obj_gold.SetActive(false);

        Transform movePanel = _pnlItem.GetChild(0).transform;
        // The panel starts at -202 minus startPoint scaled by the distance factor, so the strip
        // begins at the player's previous progress. Example: start 10 with factor 5 gives -252.
        float moveDistanceX = -202 - startPoint_p * magDistance_p;

        float roadDistance2 = moveDistanceX;
        movePanel.transform.localPosition = new Vector2(moveDistanceX, -10);

        // Initial visibility: items outside _pnlItem, or already under the car, start invisible;
        // the rest are fully shown.
        for (int i = 0; i < movePanel.childCount; i++)
        {
            RectTransform rt = movePanel.GetChild(i).GetComponent<RectTransform>();
            if (Utils.RectTransformToScreenSpace(_pnlItem).Overlaps(Utils.RectTransformToScreenSpace(rt)))
            {
                if (Utils.RectTransformToScreenSpace(_imgCar.GetComponent<RectTransform>()).Overlaps(Utils.RectTransformToScreenSpace(rt)))
                    rt.GetComponent<CanvasGroup>().alpha = 0;
                else
                    rt.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
                rt.GetComponent<CanvasGroup>().alpha = 0;
        }

        // Both tires turn three degrees per unit moved, over the same duration as the road.
        _imgTire1.transform.DORotate(new Vector3(0, 0, -itemMoveDistance * 3), itemMoveDistance / velocity_p).SetEase(Ease.Linear).SetUpdate(true);
        _imgTire2.transform.DORotate(new Vector3(0, 0, -itemMoveDistance * 3), itemMoveDistance / velocity_p).SetEase(Ease.Linear).SetUpdate(true);

        // Moves the panel from its start position left by the full distance; on each update an
        // item under the car is collected once, and items inside the panel area fade in.
        tweener_road2 = DOTween.To(() => roadDistance2, i => roadDistance2 = i, -itemMoveDistance + moveDistanceX, itemMoveDistance / velocity_p).SetEase(Ease.Linear).SetUpdate(true).OnUpdate(() =>
        {
            movePanel.transform.localPosition = new Vector2(roadDistance2, 0);


            for (int i = 0; i < movePanel.childCount; i++)
            {
                RectTransform rt = movePanel.GetChild(i).GetComponent<RectTransform>();
                if (Utils.RectTransformToScreenSpace(_imgCar.GetComponent<RectTransform>()).Overlaps(Utils.RectTransformToScreenSpace(rt)))
                {
                    // The alpha check means each item is collected only once, because it is set to
                    // 0 right after.
                    if (rt.GetComponent<CanvasGroup>().alpha == 1)
                    {
                        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn13");
                        GameObject instance = Instantiate(rt.gameObject, _imgCar.transform);
                        // Only gold entries add to the gold label: gold clones have a first child
                        // named lblGold, and its number is counted up onto the label.
                        if (instance.transform.GetChild(0).name.CompareTo("lblGold") == 0)
                        {
                            int gold = Int32.Parse(instance.transform.GetChild(0).GetComponent<Text>().text);
                            Refresh_Gold(gold, false);
                        }
                        instance.transform.position = rt.transform.position;
                        // The collected copy floats to local y 110 and fades out over one second,
                        // while the original is hidden.
                        instance.GetComponent<CanvasGroup>().DOFade(0, 1).SetUpdate(true);
                        instance.transform.DOLocalMoveY(110, 1).SetUpdate(true);
                        rt.GetComponent<RectTransform>().DOKill();
                        rt.GetComponent<CanvasGroup>().alpha = 0;
                    }
                }
                else if (Utils.RectTransformToScreenSpace(_pnlItem).Contains(rt.transform.position))
                {
                    // DOPlay returns how many tweens it resumed; when none were resumed and the
                    // item is still hidden, it fades in over one second as it enters the panel
                    // area.
                    if (rt.GetComponent<RectTransform>().DOPlay() <= 0)
                    {
                        if (rt.GetComponent<CanvasGroup>().alpha == 0)
                            rt.GetComponent<CanvasGroup>().DOFade(1, 1).SetUpdate(true);
                    }
                }
            }
        }).OnComplete(() =>
        {
            Refresh_RewardBtns();
        });
    }

    protected void PlayAnimation()
    {
        // Plays the star sequence and both road tweens from their fields; RewardAnimation must
        // already have created the road tweens.
        sequence_star.Play();
        tweener_road1.Play();
        tweener_road2.Play();
    }

    // ================= CallBack ==================
    protected void OnClickVideoReward(GameObject go)
    {
        Debug.Log("GameResultPopup OnClickVideoReward ");
        // Like every click handler here, it ignores clicks while another view is on top or the
        // base view's lockButton is set.
        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == false || lockButton)
        {
            return;
        }

        Utils.PlayClickAction(_btnVideoReward.transform);
        // click sound
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        // Refresh_RewardBtns then hides the reward panel and video button again.
        MonoSingleton<MainManager>.Instance.ShowVideoAds();

        Refresh_RewardBtns();
    }

    protected void OnClickExit(GameObject go)
    {
        Debug.Log("GameResultPopup OnClickExit ");
        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == false || lockButton)
        {
            return;
        }

        Utils.PlayClickAction(_btnExit.transform);
        // click sound
        Utils.PlayClickSound("Sounds/SFX/Sn6");

        // The popup is hidden before the exit callback runs; in multiplayer the exit message is
        // sent after the callback returns.
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        _exitCallback();

        if (_gameMode == GameMode.GM_MULTI)
        {
            MonoSingleton<AdaptManager>.Instance.SendGameExit();
        }
        Debug.Log("OnClickExit");
    }

    protected void OnClickShare(GameObject go)
    {
        Debug.Log("GameResultPopup OnClickShare ");
        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == false || lockButton)
        {
            return;
        }

        Utils.PlayClickAction(go.transform);
        // click sound
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        MonoSingleton<AdaptManager>.Instance.SendShare();

        Debug.Log("OnClickShare");
    }

    protected void OnClickRetry(GameObject go)
    {
        Debug.Log("GameResultPopup OnClickRetry ");
        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == false || lockButton)
        {
            return;
        }

        Utils.PlayClickAction(_btnRetry.transform);
        // click sound
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        // Outside multiplayer, retry hides the popup and hands control to the retry callback.
        if (_gameMode != GameMode.GM_MULTI)
        {
            MonoSingleton<UIManager>.Instance.Hide(GetViewName());
            _retryCallback();
        }
        else
        {
            // In multiplayer, retry marks this player's rematch request, which greys out the
            // button through Refresh_Multi, and sends it; if the opponent has already asked, the
            // rematch start message is also sent.
            MonoSingleton<MainManager>.Instance.multiMyRematch = true;
            Refresh_Multi();

            MonoSingleton<AdaptManager>.Instance.SendGameRematch();

            if (MonoSingleton<MainManager>.Instance.multiMyRematch && MonoSingleton<MainManager>.Instance.multiEnemyRematch)
            {
                MonoSingleton<AdaptManager>.Instance.SendGameStartRematch();
            }
        }
        Debug.Log("OnClickRetry");
    }

    protected void OnClickNext(GameObject go)
    {
        Debug.Log("GameResultPopup OnClickNext ");
        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == false || lockButton)
        {
            return;
        }

        Utils.PlayClickAction(_btnNext.transform);
        // click sound
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        // The popup is hidden before the next callback runs; this handler serves both the continue
        // and next buttons.
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        _nextCallback();
        Debug.Log("OnClickNext");
    }

}
