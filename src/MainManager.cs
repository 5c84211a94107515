/*
 * Holds the loaded user and hardware records in memory and applies the game rules to them: stage
 * stars and rewards, coin pickups, items, cars, gold, review prompts, timed rewards, audio and
 * control settings, and ad pacing. Initialize loads the UUID, the user record and the hardware
 * record through FileManager before it sets volumes or reports to AdaptManager, so those reads
 * have to run first. Most methods that change data then write the whole record back. AddGold and
 * AddItem change memory only and rely on a caller to write later. Achievement and leaderboard
 * values are read from the same record and sent through AdaptManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MainManager : MonoSingleton<MainManager>
{
    private Consts.UserInfo _userInfo;
    private Consts.HardWareInfo _hardInfo;
    public string appName;
    public string packageName = "com.velrovo.parkingking";
    public string iosPackageName = "0000000000";
    public Consts.LANGUAGE language;
    public string nation = string.Empty;
    public string appVersion = "1.0.0";
    public string uuid = string.Empty;
    public bool isFirstTime;
    public List<string> InAppPriceList = new List<string>() { "buy", "buy", "buy", "buy", "buy", "buy" };

    /// <summary>
    /// Points that build up toward the next full-screen ad in SetFullAds. They are not saved, so
    /// they reset each session.
    /// </summary>
    private int adsFullPoint;
    /// <summary>
    /// Toggled between 0 and 1 by ChangeSocialMedia.
    /// </summary>
    private int socialMedia;
    /// <summary>
    /// GetReadyVideoAds needs both flags true. Only the first flag starts true, so the second must
    /// be set by SetVideoAds(true, 1) before any video ad can show.
    /// </summary>
    private bool adsVideoReady1 = true;
    private bool adsVideoReady2 = false;

    public bool signIn = false;
    public bool multiPlaying = false;
    public bool multiEnemyDisconnect = false;
    public bool multiMyRematch = false;
    public bool multiEnemyRematch = false;

    public MainManager()
    {
        language = Consts.LANGUAGE.ZH_CH;
    }
    public void Init()
    {
    }

    protected override void Initialize()
    {
        // The UUID has to be read or created before SendUUID below.
        InitUUIDFromFile();
        InitUserInfo();
        InitHardInfo();

        // _hardInfo is only set after InitHardInfo, so these volume calls have to stay after the
        // loads.
        MonoSingleton<AudioManager>.Instance.SetVolumeBGM(_hardInfo.sound_bgm ? 1f : 0f);
        MonoSingleton<AudioManager>.Instance.SetVolumeSFX(_hardInfo.sound_eff ? 1f : 0f);

        Debug.Log("ScreenInit : " + Screen.safeArea);

        // Forces 1280x720 fullscreen and keeps the screen awake during play.
        Screen.SetResolution(1280, 720, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (Consts.MetaInfo.debugFrame)
        {
            MonoSingleton<FPSDisplayScript>.Instance.Start();
        }
        Application.targetFrameRate = 60;

        MonoSingleton<AdaptManager>.Instance.SendUUID();
        MonoSingleton<AdaptManager>.Instance.SendAppName();
        MonoSingleton<AdaptManager>.Instance.SendAppVersion();

        var gdprManager = GdprManager.Instance;
        var moreManager = MoreManager.Instance;

        GdprManager.Instance.checkGdprOn();
    }

    /// <summary>
    /// Returns true when a stored UUID was found, and false when a new one had to be made and
    /// saved.
    /// </summary>
    private bool InitUUIDFromFile()
    {
        uuid = MonoSingleton<FileManager>.Instance.ReadUUID();
        if (string.IsNullOrEmpty(uuid))
        {
            string tempUUID = UUID.M_Create_UUID();
            Debug.Log("Create UUID : " + tempUUID);
            // Keeps only the 12 characters starting at index 24 of the generated string, and that
            // shorter value is what gets saved.
            uuid = tempUUID.Substring(24, 12);
            Debug.Log("Create uuid : " + uuid);
            //UUID 쓰기
            MonoSingleton<FileManager>.Instance.WriteUUID(uuid);
            return false;
        }
        else
        {
            return true;
        }
    }

    public void InitUserInfo()
    {
        // isFirstTime is set through the ref parameter to true only when no user file could be
        // read.
        _userInfo = MonoSingleton<FileManager>.Instance.ReadUserInfo(ref isFirstTime);
    }
    public void InitHardInfo()
    {
        _hardInfo = MonoSingleton<FileManager>.Instance.ReadHardInfo();
    }
    public Consts.UserInfo GetUserInfo()
    {
        return _userInfo;
    }
    public Consts.HardWareInfo GetHardWareInfo()
    {
        return _hardInfo;
    }

    // WriteUserInfo -------------------------------------------------------
    public void WriteUserInfo(bool isGooSave = false)
    {
        MonoSingleton<FileManager>.Instance.WriteUserInfo(_userInfo);
        if (isGooSave == true)
        {
            MonoSingleton<AdaptManager>.Instance.SendGooglePlaySave();
        }
    }
    public void WriteHardInfo()
    {
        MonoSingleton<FileManager>.Instance.WriteHardInfo(_hardInfo);
    }

    public void CheckAchievement(int type = -1)
    {
        Debug.Log("MainManager CheckAchievement ");
        // A type of -1 runs every category.
        if (type == Consts.CompleteType.CT_STAGE || type == -1)
        {
            // This counts stages that have a star entry, not the summed stars that GetTotalStar
            // sends to the leaderboard. Each threshold reached reports its achievement with 100,
            // and the last call reports the raw count.
            int totalStar = _userInfo.starList.Count;

            if (totalStar >= 1)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE1, 100);
            }
            if (totalStar >= 10)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE10, 100);
            }
            if (totalStar >= 50)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE50, 100);
            }
            if (totalStar >= 100)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE100, 100);
            }
            if (totalStar >= 200)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE200, 100);
            }
            if (totalStar >= 300)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE300, 100);
            }
            if (totalStar >= 400)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE400, 100);
            }
            if (totalStar >= 500)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE500, 100);
            }
            MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE600, totalStar);

        }
        if (type == Consts.CompleteType.CT_MULTI || type == -1)
        {
            int multiScore = 0;
            // The score list may be shorter than two entries in older records, so each mode's
            // score defaults to 0 until its slot exists. SetAddScore pads the list to two entries.
            if ( _userInfo.score.Count >= 1)
            {
                multiScore = _userInfo.score[(int)Consts.GAMEMODE.MULTI];
            }
            
            if (multiScore >= 1)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI1, 100);
            }
            if (multiScore >= 5)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI5, 100);
            }
            if (multiScore >= 10)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI10, 100);
            }
            if (multiScore >= 50)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI50, 100);
            }
            MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI100, multiScore);

        }
        if (type == Consts.CompleteType.CT_CHALLENGE || type == -1)
        {
            int challScore = 0;
            if (_userInfo.score.Count >= 2)
            {
                challScore = _userInfo.score[(int)Consts.GAMEMODE.CHALLENGE];
            }
            
            if (challScore >= 1)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL1, 100);
            }
            if (challScore >= 25)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL25, 100);
            }
            if (challScore >= 50)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL50, 100);
            }
            if (challScore >= 500)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL500, 100);
            }
            if (challScore >= 1000)
            {
                MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL1000, 100);
            }
            MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL5000, challScore);

        }
    }

    public void CheckLeaderboard(int type = -1)
    {
        Debug.Log("MainManager CheckLeaderboard ");
        if (type == Consts.CompleteType.CT_STAGE || type == -1)
        {
            // The leaderboard gets the sum of stars over all stages.
            int totalStar = GetTotalStar();
            MonoSingleton<AdaptManager>.Instance.SendLeaderboardRecode(Consts.LEADERBOARD.STAR, totalStar);
        }
        if (type == Consts.CompleteType.CT_MULTI || type == -1)
        {
            int multiScore = 0;
            if (_userInfo.score.Count >= 1)
            {
                multiScore = _userInfo.score[(int)Consts.GAMEMODE.MULTI];
            }
            
            MonoSingleton<AdaptManager>.Instance.SendLeaderboardRecode(Consts.LEADERBOARD.MULTI, multiScore);
        }
        if (type == Consts.CompleteType.CT_CHALLENGE || type == -1)
        {
            int challScore = 0;
            if (_userInfo.score.Count >= 2)
            {
                challScore = _userInfo.score[(int)Consts.GAMEMODE.CHALLENGE];
            }
            
            MonoSingleton<AdaptManager>.Instance.SendLeaderboardRecode(Consts.LEADERBOARD.CHALLENGE, challScore);
        }
    }

    // stage
    //스테이지
    public int GetStageCount()
    {
        return Consts.MetaInfo.stageCount;
    }
    public int GetStageGold(int stageNumber)
    {
        // Stage numbers start at 1 while list indexes start at 0. Stages past the end of the list
        // report 0.
        int stageIndex = stageNumber - 1;
        if (_userInfo.stageGoldList.Count <= stageIndex)
        {
            return 0;
        }
        return _userInfo.stageGoldList[stageIndex];
    }
    public void SetStageGold(int stageNumber, int gold)
    {
        int stageIndex = stageNumber - 1;
        // Pads the list with zeros up to the stage, then keeps the larger of the old and new
        // values, so the stored value never goes down.
        while (_userInfo.stageGoldList.Count <= stageIndex)
        {
            _userInfo.stageGoldList.Add(0);
        }
        _userInfo.stageGoldList[stageIndex] = Mathf.Max(gold, _userInfo.stageGoldList[stageIndex]);
    }
    public int GetTotalStar()
    {
        int totalStar = 0;
        for (int i = 0; i < _userInfo.starList.Count; i++)
        {
            totalStar += _userInfo.starList[i];
        }
        return totalStar;
    }
    public int GetStageStar(int stageNumber)
    {
        int stageIndex = stageNumber - 1;
        if (_userInfo.starList.Count <= stageIndex)
        {
            return 0;
        }
        return _userInfo.starList[stageIndex];
    }
    public int ClearStage(int stageNumber, int starCount)
    {
        int stageIndex = stageNumber - 1;
        // The star count is taken before the update so the reward can pay only for newly earned
        // stars.
        int originStar = GetStageStar(stageNumber);
        while (_userInfo.starList.Count <= stageIndex)
        {
            // Stages padded in to reach this index get 1 star each, and the cleared stage then
            // keeps its best count.
            _userInfo.starList.Add(1);
        }
        _userInfo.starList[stageIndex] = Mathf.Max(starCount, _userInfo.starList[stageIndex]);

        int newStar = GetStageStar(stageNumber);

        // Every clear pays entry 3 of the reward list, plus one entry for each new star. For
        // example, going from 1 to 3 stars adds entries 1 and 2; replaying with no gain pays only
        // entry 3.
        int reward = Consts.MetaInfo.StageRewardPointList[3];
        for (int i = originStar; i < newStar; i++)
        {
            reward += Consts.MetaInfo.StageRewardPointList[i];
        }

        // The reward feeds the present score, which may grant items or gold before the record is
        // saved.
        AddRewardPresentScore(reward);

        WriteUserInfo(true);
        return reward;
    }


    // item -------------------------------------------------------
    // 아이템
    public int GetItem(int index)
    {
        // Validity is checked against the price list length, not against itemList.
        if (Consts.MetaInfo.ItemPriceList.Count <= index)
        {
            return 0;
        }
        return _userInfo.itemList[index];
    }
    // HP회복, 식스센스, 역주행(시간되돌리기), 무한히 달리기
    public bool BuyItem(int index)
    {
        if (Consts.MetaInfo.ItemPriceList.Count <= index)
        {
            return false;
        }
        else if (GetUserGold() < Consts.MetaInfo.ItemPriceList[index])
        {
            return false;
        }
        else
        {
            AddItem(index, 1);
            AddGold(-Consts.MetaInfo.ItemPriceList[index]);
        }
        WriteUserInfo();
        return true;
    }
    public void AddItem(int index, int value)
    {
        _userInfo.itemList[index] += value;
    }

    /// <summary>
    /// Fails without a save when the index is out of range or the player has none left. Otherwise
    /// it takes one item, plays a sound and saves.
    /// </summary>
    public bool UseItem(int index)
    {
        if (Consts.MetaInfo.ItemPriceList.Count <= index)
        {
            return false;
        }
        else if (_userInfo.itemList[index] <= 0)
        {
            return false;
        }
        else
        {
            AddItem(index, -1);
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn22");
        }
        WriteUserInfo();
        return true;
    }

    // 스테이지 코인 찾기

    public bool GetStageCoinIsRemain(int stageNum, int itemIndex)
    {
        bool isRemain = true;

        // Here each stage's entry is a bit mask of collected coins and is padded with zeros up to
        // the stage.
        while(_userInfo.stageGoldList.Count < stageNum)
        {
            _userInfo.stageGoldList.Add(0);
        }

        // Bit itemIndex marks a collected coin. For example, with itemIndex 2 the mask is 4, and a
        // stored 5 (binary 101) has that bit set, so the coin is not remaining.
        if ((_userInfo.stageGoldList[stageNum-1] & (int)Mathf.Pow(2, itemIndex)) == (int)Mathf.Pow(2, itemIndex))
        {//받았으면
            isRemain = false;
        }
        return isRemain;
    }

    public void GetStageCoinItem(int stageNum, int itemIndex)
    {
        AddGold(Consts.MetaInfo.stageCoin);

        while (_userInfo.stageGoldList.Count < stageNum)
        {
            _userInfo.stageGoldList.Add(0);
        }
        // Sets the coin's bit with OR, so a repeat call leaves the mask unchanged but still pays
        // stageCoin gold again.
        _userInfo.stageGoldList[stageNum-1] = _userInfo.stageGoldList[stageNum - 1] | (int)Mathf.Pow(2, itemIndex);

        WriteUserInfo();
    }

    public void BuyInapp(int index)
    {
        AddGold(Consts.MetaInfo.InAppGoldList[index]);
        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn11");
        WriteUserInfo();
    }

    // continue using gold
    //이어하기 골드 사용되는 골드 연산
    public int ContinueGold(int continueCount)
    {
        // Counts past the end of the list reuse the last price. For example, with 3 prices a count
        // of 5 uses index 2.
        if (Consts.MetaInfo.ContinueGoldList.Count <= continueCount)
        {
            continueCount = Consts.MetaInfo.ContinueGoldList.Count - 1;
        }
        return Consts.MetaInfo.ContinueGoldList[continueCount];
    }

    /// <summary>
    /// Gold is taken from memory only and is saved by the next WriteUserInfo call.
    /// </summary>
    public bool ContinueGame(int continueCount)
    {
        if (GetUserGold() < ContinueGold(continueCount))
        {
            return false;
        }
        else
        {
            AddGold(-ContinueGold(continueCount));
            return true;
        }
    }

    //------------ user gold  -----------------------------
    // 유저 골드 
    public int GetUserGold()
    {
        return _userInfo.gold;
    }
    public void AddGold(int gold)
    {
        _userInfo.gold += gold;
    }

    // review
    //리뷰
    public bool GetCanReviewPopup()
    {
        // The checks run in order, so the list index is only read after its bounds have been
        // checked. The popup is allowed only while review steps remain and the stage the current
        // step points to has at least one star.
        return (Consts.MetaInfo.ReviewStageList.Count > _userInfo.reviewCount) &&
                (_userInfo.starList.Count > Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount]) &&
                (_userInfo.starList[Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount]] > 0);
    }
    public void SetReview(bool isOk)
    {
        if (isOk)
        {
            // Accepting moves two steps ahead in the review stage list, while declining moves one.
            _userInfo.reviewCount += 2;
        }
        else
        {
            _userInfo.reviewCount++;
        }
        WriteUserInfo();
    }

    //--------------- reward score -------------------
    //--------------- presnet 보상 --------------------
    public int GetRewardPresentScore()
    {
        return _userInfo.rewardScore;
    }
    /// <summary>
    /// Entries in RewardItemList are cycled as thresholds. Each entry's y is added to a running
    /// sum, and each sum that falls in (before, after] grants that entry's x.
    /// </summary>
    public void AddRewardPresentScore(int score)
    {
        int presentBefore = _userInfo.rewardScore;
        _userInfo.rewardScore += score;
        int presentAfter = _userInfo.rewardScore;

        List<int> rewardList = new List<int>();
        int rewardIndex = 0;
        int itemSum = 0;
        // For example, with y values [10, 20], a before value of 25 and a gain of 10, the sums 10,
        // 30 and 40 are visited. Only 30 is in (25, 35], so the second entry's x is granted.
        do
        {
            itemSum += (int)Consts.MetaInfo.RewardItemList[rewardIndex].y;
            if (presentBefore < itemSum && itemSum <= presentAfter)
            {
                rewardList.Add((int)Consts.MetaInfo.RewardItemList[rewardIndex].x);
            }
            rewardIndex++;
            rewardIndex = rewardIndex % Consts.MetaInfo.RewardItemList.Count;

        } while (itemSum <= presentAfter);

        for (int i = 0; i < rewardList.Count; i++)
        {
            // Reward values under 10 are taken as counts of HP items, and larger values as gold.
            if (rewardList[i] < 10)
            {
                AddItem((int)Consts.ITEM.HP, rewardList[i]);
            }
            else
            {
                AddGold(rewardList[i]);
            }
        }
        itemSum = 0;
        for (int i = 0; i < Consts.MetaInfo.RewardItemList.Count; i++)
        {
            itemSum += (int)Consts.MetaInfo.RewardItemList[i].y;
        }

        // The score is kept below one full cycle of thresholds. In the example, the cycle is 30
        // and 35 becomes 5.
        _userInfo.rewardScore %= itemSum;
    }

    // challenge
    //도전모드
    public void ClearChallenge(int missionCount)
    {
        // Pays a triangular sum. For example, 3 missions give (1+2+3) = 6 times challengeReward.
        AddGold(missionCount * (missionCount + 1) / 2 * Consts.MetaInfo.challengeReward);
        WriteUserInfo();
    }

    // ------------------ car  -------------------------------
    // 자동차
    public int GetCarIndex()
    {
        return _userInfo.carIndex;

    }
    /// <summary>
    /// Only owned cars can be selected, and selecting one saves the record.
    /// </summary>
    public bool SetCarIndex(int carIndex)
    {
        if (GetHaveACar(carIndex) == false)
        {
            return false;
        }
        else
        {
            _userInfo.carIndex = carIndex;
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn12");
            WriteUserInfo();
            return true;
        }
    }
    public bool GetHaveACar(int carIndex)
    {
        return _userInfo.carList[carIndex];
    }
    public int GetCarPrice(int carIndex)
    {
        return Consts.MetaInfo.playerCarPriceList[carIndex];
    }
    /// <summary>
    /// Buying fails when the car is already owned or gold is short. Otherwise it takes the price,
    /// marks the car owned and saves.
    /// </summary>
    public bool BuyCar(int carIndex)
    {
        if (GetHaveACar(carIndex) == true)
        {
            return false;
        }
        else if (GetUserGold() < GetCarPrice(carIndex))
        {
            return false;
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn10");
            AddGold(-GetCarPrice(carIndex));
            _userInfo.carList[carIndex] = true;
            WriteUserInfo();
            return true;
        }
    }

    //----------  multi ---------
    // multi stage
    // 멀티
    public int GetMultiStage()
    {
        // The upper bound is exclusive for ints, so this returns a stage from 1 to
        // multiStageCount.
        return UnityEngine.Random.Range(1, Consts.MetaInfo.multiStageCount + 1);
    }

    public void ClearMulti(bool isWin)
    {
        if (isWin)
        {
            AddGold(Consts.MetaInfo.multiReward);
            WriteUserInfo();
        }
    }

    public string GetMultiFakeName()
    {
        int ran = UnityEngine.Random.Range(0, Consts.MetaInfo.multiFakeName.Count);
        // Adds a random number from 0 to multiFakeNumber to a random name from the list.
        return Consts.MetaInfo.multiFakeName[ran] + UnityEngine.Random.Range(0, Consts.MetaInfo.multiFakeNumber + 1);
    }
    public string GetMultiFakeNation()
    {
        int ran = UnityEngine.Random.Range(0, Consts.MetaInfo.multiFakeNation.Count);
        return Consts.MetaInfo.multiFakeNation[ran];
    }

    public void SetAddScore(int index, int count = 1)
    {
        // Makes sure both score slots exist before adding to the given index.
        while(_userInfo.score.Count<2) {
            _userInfo.score.Add(0);
        }
        _userInfo.score[index] += count;
        WriteUserInfo();
    }

    // timereward 시간에 따른 보상
    public bool GetCanGetTimeReward()
    {
        System.DateTime currentTime = System.DateTime.Now;
        // The stored value is in DateTime ticks. A stored 0 is the earliest possible DateTime, so
        // the delay has always passed by then.
        System.DateTime beforeTime = new System.DateTime(_userInfo.lastAccessTimeReward);

        return ((currentTime - beforeTime).TotalSeconds > Consts.MetaInfo.timeRewarDealyTime);
    }
    public bool GetTimeReward()
    {
        if (GetCanGetTimeReward())
        {
            // The new timestamp is stored before the gold is added and saved, so it resets the
            // wait.
            _userInfo.lastAccessTimeReward = System.DateTime.Now.Ticks;
            AddGold(Consts.MetaInfo.TimeRewardGold);
            WriteUserInfo();
            return true;
        }
        return false;
    }



    // audio 사운드 

    public bool GetAudioBgm()
    {
        return _hardInfo.sound_bgm;
    }
    public void SetAudioBgm(bool isOn)
    {
        _hardInfo.sound_bgm = isOn;
        MonoSingleton<AudioManager>.Instance.SetVolumeBGM(isOn ? 1f : 0f);
        WriteHardInfo();
    }
    public bool GetAudioEff()
    {
        return _hardInfo.sound_eff;
    }
    public void SetAudioEff(bool isOn)
    {
        _hardInfo.sound_eff = isOn;
        MonoSingleton<AudioManager>.Instance.SetVolumeSFX(isOn ? 1f : 0f);
        WriteHardInfo();
    }
    //키조작법
    public int GetControlType()
    {
        return _hardInfo.controlType;
    }
    public void SetControlType(int type)
    {
        _hardInfo.controlType = type;
        WriteHardInfo();
    }

    // 한국규정
    public void SetAgreeKr(bool isAgree)
    {
        _hardInfo.isAgreeKr = isAgree;
        // Writes through FileManager directly, which matches WriteHardInfo.
        FileManager.Instance.WriteHardInfo(_hardInfo);
    }
    public bool GetAgreeKr()
    {
        return _hardInfo.isAgreeKr;

    }
    // Social media State
    public void ChangeSocialMedia()
    {
        socialMedia = 1 - socialMedia;
    }
    public int GetSocialMedia()
    {
        return socialMedia;

    }


    // video ads 광고보기
    public void SetVideoAds(bool isReady, int index = 0)
    {
        if (index == 0)
        {
            adsVideoReady1 = isReady;
        }
        else if (index == 1)
        {
            adsVideoReady2 = isReady;
        }
    }

    public bool GetReadyVideoAds()
    {
        return adsVideoReady1 && adsVideoReady2;
    }
    public bool ShowVideoAds()
    {
        if (GetReadyVideoAds())
        {
            // Clears only the first flag, so GetReadyVideoAds stays false until SetVideoAds(true,
            // 0) is called again.
            SetVideoAds(false);
            MonoSingleton<AdaptManager>.Instance.SendRewardAd();
            return true;
        }
        else
        {
            return false;
        }
    }

    // full ads with point 광고노출
    public bool SetFullAds(int pointType)
    {
        // While review steps remain, no full-screen ad is counted until the stage for the current
        // step exists and has stars. Once all review steps are used, this gate is skipped.
        if (Consts.MetaInfo.ReviewStageList.Count > _userInfo.reviewCount)
        {
            if (_userInfo.starList.Count <= Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount])
            {
                return false;
            }
            else if (_userInfo.starList[Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount]] <= 0)
            {
                return false;
            }
        }


        if (pointType < 0 || pointType >= Consts.MetaInfo.adsFullAddPointList.Count)
        {
            return false;
        }
        adsFullPoint += Consts.MetaInfo.adsFullAddPointList[pointType];
        // When the points reach adsFullShowPoint they reset to 0 and one ad is sent. Any extra
        // points over the limit are dropped.
        if (adsFullPoint >= Consts.MetaInfo.adsFullShowPoint)
        {
            adsFullPoint = 0;
            MonoSingleton<AdaptManager>.Instance.SendFullAd();
            return true;
        }
        return false;
    }
}
