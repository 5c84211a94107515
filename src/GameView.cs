/*
 * Runs the in-game screen of a driving game in stage, challenge and multiplayer modes: it binds
 * the HUD, places cars, counts crashes, tracks mission targets and timers, and shows result popups
 * before changing scenes. Initialize reads the launch options and binds the HUD through SetChild.
 * SetChild2 follows once the scene exists and freezes time until an intro popup's exit callback
 * starts play and the mode's timer. Refresh redraws from shared state (_gP, _crashCount,
 * _remainMissionCount, _itemTime, _playTime) and passes end conditions to RunGameAction, which
 * handles pause, item use, results and scene changes. In multiplayer, SendGhostData and
 * RecvGhostData exchange pose windows that drive the ghost car.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

public class GameView : ViewBase
{
    #region Parameters : Object
    /// <summary>
    /// Parent whose children are the mission target spots. In stage and multi mode, child 0 is the
    /// current target: Update aims the arrow at it, and RefreshMission leaves only it active. It
    /// stays null until SetChild2 runs, and Update does nothing until then.
    /// </summary>
    private GameObject _missionObject;

    #endregion

    #region Parameters : Component
    protected Consts.HardWareInfo _info;

    protected Image _imgFront;

    protected Transform _pnlBtns;
    protected Button _btnPause;
    protected Button _btnItem;
    protected Text _lblItem;
    protected Button _btnCamera;
    protected GridLayoutGroup _pnlItemTimer;
    /// <summary>
    /// One image per child of the item timer panel, in child order. Image i stands for the i-th
    /// itemTimer-long slice of _itemTime, so the order of the children sets the order in which the
    /// slices empty.
    /// </summary>
    protected List<Image> _imgItemTimer;

    protected Transform _pnlParkingInfo;
    protected Image _imgInfoBg1;
    protected Image _imgInfoBg2;
    protected Transform _pnlLife;
    /// <summary>
    /// Taken from the first grandchild of each life slot. In stage mode, index 2 is overwritten by
    /// the star flag after the life loop, so that slot shows the star rather than a third life.
    /// </summary>
    protected List<Image> _imgLife;
    protected Image _imgMission;
    protected Text _lblMission;

    protected BreakAccelButton _btnBreakAccel;
    protected Image _imgBreak;
    protected Image _imgAccel;
    protected GearButton _btnGear;
    protected HandleButton _btnHand;
    protected CameraControlButton _btnCameraCon;

    protected Transform _objDirection;
    protected Transform _objItemEff;

    protected Text _lblTimer;

    protected Transform _pnlTutorial;
    protected TutorialPointerImage _imgTutoPointer;

    protected Transform _leftMirror;
    protected Transform _rightMirror;
    protected Transform _backMirror;
    #endregion

    #region Parameters : Other Value
    /// <summary>
    /// Match phase. It is GP_START from SetChild2 until the intro popup's callback, GP_PLAYING
    /// while driving or after a continue, and GP_GAMEEND once GA_GAMECLEAR runs. The GAMEEND check
    /// stops the clear logic from running twice.
    /// </summary>
    private GamePhase _gP;
    private GameMode _gameMode;

    /// <summary>
    /// Counted only while no item effect runs (_itemTime == 0). A life item lowers it, with a floor
    /// of 0. GA_CONTINUE resets it to 0, and a multiplayer self-disconnect sets it to the multi
    /// maximum.
    /// </summary>
    private int _crashCount;

    /// <summary>
    /// Recomputed from the mission parent's child count on every RefreshMission call; 0 or less
    /// means every mission is done.
    /// </summary>
    private int _remainMissionCount;
    /// <summary>
    /// Captured from the child count the first time RefreshMission runs while it is still 0, then
    /// kept. It is the denominator of the "done / total" label.
    /// </summary>
    private int _remainMissionCountMax;
    /// <summary>
    /// Passed to ContinueGold and ContinueGame so each continue is priced by how many came before;
    /// GA_CONTINUE increments it.
    /// </summary>
    private int _continueCount;

    private int _stageNumber;

    /// <summary>
    /// Seconds of item effect left; exactly 0 means no effect. AddCrashCount and ItemTimerUpdate
    /// compare it with 0 by equality, so the counting loop writes a clean 0 when it ends.
    /// </summary>
    private float _itemTime;

    /// <summary>
    /// Countdown in seconds set by TimerUpdate and lowered by 0.25 each tick. Challenge mode ends
    /// when it drops below 0.
    /// </summary>
    private float _playTime;

    /// <summary>
    /// Number of 0.25 s ticks completed, used as the ghost animation frame and stored as the clear
    /// or game-over frame when a debug record is written.
    /// </summary>
    private int _ghostFrame;
    /// <summary>
    /// Last value returned by the ghost's SetAnimation, and -1 before the first tick. Statuses 2
    /// and 3 stop TimerUpdate early. In multi results, 2 forces a loss and 3 forces a win.
    /// </summary>
    private int _ghostStatus = -1;

    private string _name1 = string.Empty;
    private string _nation1 =string.Empty;
    private string _name2 =string.Empty;
    private string _nation2 =string.Empty;

    /// <summary>
    /// _myRecord keeps the full pose history for the local debug record file. _mySendRecord keeps a
    /// sliding window of at most five poses, scaled by 10, plus a count of dropped samples for
    /// network sends.
    /// </summary>
    private Consts.RecordCar _myRecord = new Consts.RecordCar();
    private Consts.RecordCar _mySendRecord = new Consts.RecordCar();

    /// <summary>
    /// Adds one to the stage star count on a successful clear and lights life image 2 in Refresh.
    /// </summary>
    private bool _isGetStar;

    /// <summary>
    /// Set on every RefreshMission call. In stage mode it hides the direction arrow and switches
    /// the tutorial pointer to the parking steps.
    /// </summary>
    private bool _isOnParkingArea;

    /// <summary>
    /// True for stage numbers up to the tutorial limit. It is cleared the first time RefreshMission
    /// is called with clearMission set.
    /// </summary>
    private bool _isTutorial;

    private PlayerController _player;
    private Camera _leftCamera;
    private Camera _rightCamera;
    private Camera _backCamera;

    private GhostObject _ghost;

    /// <summary>
    /// Challenge score: the number of missions cleared. It is shown in the mission label and passed
    /// to ClearChallenge and SetAddScore.
    /// </summary>
    private int _missionClearCount;

    /// <summary>
    /// Player spawn pose in challenge mode. After each cleared mission the player is put back here,
    /// and a parked car is left where the player stopped.
    /// </summary>
    private Vector3 startPos, startRotate;

    /// <summary>
    /// When true, the ghost starts from an empty record with car 0 and gets its poses from
    /// RecvGhostData instead of from the saved stage record.
    /// </summary>
    private bool _isRealMulti;
    #endregion



    public GameView()
    {
    }
    #region Parameters : For Public
    /// <summary>
    /// Key for this view in the UIManager calls below (IsTopView, GetView), so button clicks and
    /// disconnect pauses act only when this view is on top.
    /// </summary>
    public static string GetViewName()
    {
        return "GameView";
    }
    #endregion

    #region Private functions
    private void Start()
    {
    }
    #endregion

    #region Override Functions
    /// <summary>
    /// Binds every HUD element by fixed child names, so renaming a child in the prefab breaks
    /// binding here with a null reference. Initialize calls this; SetChild2 relies on the fields it
    /// fills.
    /// </summary>
    protected override void SetChild()
    {
        _imgFront = transform.Find("imgFront").GetComponent<Image>();

        _pnlBtns = transform.Find("pnlBtns");
        _btnPause = _pnlBtns.transform.Find("btnPause").GetComponent<Button>();
        _btnItem = _pnlBtns.transform.Find("btnItem").GetComponent<Button>();
        _lblItem = _btnItem.transform.Find("lblItem").GetComponent<Text>();
        _btnCamera = _pnlBtns.transform.Find("btnCamera").GetComponent<Button>();
        _pnlItemTimer = _pnlBtns.transform.Find("pnlItemTimer").GetComponent<GridLayoutGroup>();
        _imgItemTimer = new List<Image>();
        // Collected in child order so that index i matches the i-th time slice drawn in Refresh.
        for (int i = 0; i < _pnlItemTimer.transform.childCount; i++)
            _imgItemTimer.Add(_pnlItemTimer.transform.GetChild(i).GetComponent<Image>());

        _pnlParkingInfo = transform.Find("pnlParkingInfo");
        _imgInfoBg1 = _pnlParkingInfo.transform.Find("imgInfoBg1").GetComponent<Image>();
        _imgInfoBg2 = _pnlParkingInfo.transform.Find("imgInfoBg2").GetComponent<Image>();
        _pnlLife = _pnlParkingInfo.transform.Find("pnlLife");
        _imgLife = new List<Image>();
        // Each life slot holds its image one level down, hence GetChild(i).GetChild(0).
        for (int i = 0; i < _pnlLife.childCount; i++)
            _imgLife.Add(_pnlLife.GetChild(i).GetChild(0).GetComponent<Image>());
        _imgMission = _pnlParkingInfo.transform.Find("imgMission").GetComponent<Image>();
        _lblMission = _pnlParkingInfo.transform.Find("lblMission").GetComponent<Text>();

        _btnBreakAccel = transform.Find("btnBreakAccel").GetComponent<BreakAccelButton>();
        _imgBreak = _btnBreakAccel.transform.Find("imgBreak").GetComponent<Image>();
        _imgAccel = _btnBreakAccel.transform.Find("imgAccel").GetComponent<Image>();
        _btnGear = transform.Find("btnGear").GetComponent<GearButton>();
        _btnHand = transform.Find("btnHand").GetComponent<HandleButton>();
        _btnCameraCon = transform.Find("btnCameraControl").GetComponent<CameraControlButton>();

        _objDirection = transform.Find("objDirection");
        _objItemEff = transform.Find("objItemEff");

        _lblTimer = transform.Find("lblTimer").GetComponent<Text>();

        _pnlTutorial = transform.Find("pnlTutorial");
        _imgTutoPointer = _pnlTutorial.transform.Find("imgTutoPointer").GetComponent<TutorialPointerImage>();

        _backMirror = transform.Find("backMirror");
        _leftMirror = transform.Find("leftMirror");
        _rightMirror = transform.Find("rightMirror");

        // Existing listeners are cleared first so calling SetChild again does not make one click
        // fire a handler twice.
        _btnPause.onClick.RemoveAllListeners();
        _btnPause.onClick.AddListener(() => OnClickPause(_btnPause.gameObject));
        _btnItem.onClick.RemoveAllListeners();
        _btnItem.onClick.AddListener(() => OnClickItem(_btnItem.gameObject));
        _btnCamera.onClick.RemoveAllListeners();
        _btnCamera.onClick.AddListener(() => OnClickCamera(_btnCamera.gameObject));

        SetChildManually();
    }

    private void SetChildManually()
    {
    }

    /// <summary>
    /// Second binding step for scene objects. Call it after Initialize, because it uses
    /// _btnCameraCon and reads _gameMode and _stageNumber, and only once the Player, MissionObject
    /// and mirror cameras are in the scene. GameObject.Find only sees active objects.
    /// </summary>
    public void SetChild2()
    {
        _missionObject = GameObject.Find("MissionObject").gameObject;
        _btnCameraCon.SetCamera();
        _player = GameObject.Find("Player").transform.GetChild(0).GetComponent<PlayerController>();
        _leftCamera = GameObject.Find("LeftCamera").GetComponent<Camera>();
        _rightCamera = GameObject.Find("RightCamera").GetComponent<Camera>();
        _backCamera = GameObject.Find("BackCamera").GetComponent<Camera>();

        _player.SetButton();

        // The ghost car exists only in multiplayer or debug-record play. It is parented under the
        // Player object, and _ghost stays null in every other mode.
        if (_gameMode == GameMode.GM_MULTI || Consts.MetaInfo.debugRecord)
        {
            _ghost = Instantiate(Resources.Load<GameObject>("Prefabs/InGame/Player/Ghost"), GameObject.Find("Player").transform).GetComponent<GhostObject>();

            // Offline ghosts replay the record saved for this stage in that record's car. A
            // real-multi ghost starts with an empty record and car 0 until RecvGhostData fills it.
            if (!_isRealMulti)
            {
                _ghost.SetRecordCar(MonoSingleton<FileManager>.Instance.ReadRecordCar(_stageNumber));
                _ghost.SetCar(_ghost.GetRecordCar().carIndex);
            }
            else
            {
                _ghost.SetRecordCar(new Consts.RecordCar());
                _ghost.SetCar(0);
            }

            // Removes the Shadow child from the ghost's car model.
            Destroy(_ghost.transform.GetChild(0).Find("Shadow").gameObject);

            // Seeds the ghost record with the player's spawn pose and a length of 0, so the ghost
            // starts exactly where the player does.
            _ghost.GetRecordCar().SetData(_player.transform.position, _player.transform.eulerAngles, 0);

            _ghost.transform.position = _player.transform.position;
            _ghost.transform.eulerAngles = _player.transform.eulerAngles;
            _ghost.transform.localScale = _player.transform.localScale;
        }

        // Challenge setup runs challengeCarCount times, each time turning a random mission spot
        // into an obstacle car. DestroyImmediate shrinks childCount at once, so a spot cannot be
        // picked twice. For example, with 6 spots and a count of 4, 2 spots are left as missions.
        // The count must not exceed the number of spots.
        if (_gameMode == GameMode.GM_CHALLENGE)
        {
            startPos = _player.transform.position;
            startRotate = _player.transform.eulerAngles;

            for (int i = 0; i < Consts.MetaInfo.challengeCarCount; i++)
            {
                Transform o = _missionObject.transform.GetChild(Random.Range(0, _missionObject.transform.childCount));
                Vector3 p = o.position;
                Vector3 r = o.eulerAngles;
                SetCar(p, r);

                DestroyImmediate(o.gameObject);
            }
        }

        if (_gameMode == GameMode.GM_MULTI)
        {
            // In multiplayer, the local record is tagged with the player's car index.
            _myRecord.carIndex = MonoSingleton<MainManager>.Instance.GetCarIndex();
        }

        // The first call fixes _remainMissionCountMax. In challenge mode this happens after the
        // obstacle cars have removed spots, so the total counts only the spots left.
        RefreshMission(false, false);

        _gP = GamePhase.GP_START;

        // Time is frozen while the intro popups are up; the lambda below sets it back to 1.
        Time.timeScale = 0;

        // Reactivates every mission spot after RefreshMission left only child 0 active, so all
        // spots are visible during the intro. The lambda's own RefreshMission call narrows them
        // again when play starts.
        for (int i = 0; i < _missionObject.transform.childCount; i++)
            _missionObject.transform.GetChild(i).gameObject.SetActive(true);

        // Moves the HUD 3000 units off along each axis to hide it during the intro; the start
        // lambda and the tutorial callbacks bring it back to zero.
        transform.localPosition = Vector3.one * 3000;
        
        // Shared start action, passed as the "exit" callback of whichever intro popup runs last.
        // It starts the countdown: challengeTime for challenge mode and for debug-record stages,
        // multiGameTime for multiplayer, and no timer for normal stages.
        Consts.LambdaFunc lambda = () =>
        {
            _gP = GamePhase.GP_PLAYING;

            Time.timeScale = 1;

            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn24", 0f, 0f);

            if (_gameMode == GameMode.GM_STAGE && Consts.MetaInfo.debugRecord)
            {
                StartCoroutine(TimerUpdate(Consts.MetaInfo.challengeTime));
            }

            if (_gameMode == GameMode.GM_CHALLENGE)
            {
                StartCoroutine(TimerUpdate(Consts.MetaInfo.challengeTime));
            }

            if (_gameMode == GameMode.GM_MULTI)
            {
                StartCoroutine(TimerUpdate(Consts.MetaInfo.multiGameTime));
            }

            RefreshMission(false, false);

            transform.localPosition = Vector3.zero;
        };

        // Multiplayer shows its own start popup and returns, so the stage branches below never run
        // for it.
        if (_gameMode == GameMode.GM_MULTI)
        {
            var msPopupDic = new Dictionary<string, object>();
            msPopupDic.Add("exit", lambda);
            MonoSingleton<UIManager>.Instance.Show<MultiStartPopup>(msPopupDic);

            return;
        }

        // Stages 1 and 3 chain two popups. The camera popup's exit shows the HUD and then a
        // tutorial popup aimed at a control (the camera button for stage 1, the handle for stage
        // 3), and that popup's exit runs the start lambda.
        if (_gameMode == GameMode.GM_STAGE && _stageNumber == 1)
        {
            Consts.LambdaFunc l = () =>
            {
                RefreshMission(false, false);

                // The HUD is put back before the tutorial popup opens, so the button position
                // handed to it matches where the button is on screen.
                transform.localPosition = Vector3.zero;

                var dic = new Dictionary<string, object>();
                dic.Add("stageNum", _stageNumber);
                dic.Add("targetPos", _btnCameraCon.transform.localPosition);
                dic.Add("exit", lambda);
                MonoSingleton<UIManager>.Instance.Show<TutorialPopup>(dic);
            };

            var tPopupDic = new Dictionary<string, object>();
            tPopupDic.Add("exit", l);
            MonoSingleton<UIManager>.Instance.Show<CameraMovePopup>(tPopupDic);

            return;
        }

        if (_gameMode == GameMode.GM_STAGE && _stageNumber == 3)
        {
            Consts.LambdaFunc l = () =>
            {
                RefreshMission(false, false);

                transform.localPosition = Vector3.zero;

                var dic = new Dictionary<string, object>();
                dic.Add("stageNum", _stageNumber);
                dic.Add("targetPos", _btnHand.transform.localPosition);
                dic.Add("exit", lambda);
                MonoSingleton<UIManager>.Instance.Show<TutorialPopup>(dic);
            };

            var tPopupDic = new Dictionary<string, object>();
            tPopupDic.Add("exit", l);
            MonoSingleton<UIManager>.Instance.Show<CameraMovePopup>(tPopupDic);

            return;
        }

        // Every other stage and challenge: only the camera popup, which starts play when it
        // closes.
        var cPopupDic = new Dictionary<string, object>();
        cPopupDic.Add("exit", lambda);
        MonoSingleton<UIManager>.Instance.Show<CameraMovePopup>(cPopupDic);
    }
    #endregion

    #region Functions
    /// <summary>
    /// Every key is optional, and a missing key keeps the current field value. Values are unboxed
    /// with direct casts, so a value of the wrong type throws. _isTutorial is decided here from
    /// mode and stage, so a later SetStage call does not change it.
    /// </summary>
    public override void Initialize(Dictionary<string, object> options)
    {
        if (options != null)
        {
            if (options.ContainsKey("gameMode"))
                _gameMode = (GameMode)options["gameMode"];
            if (options.ContainsKey("stageNumber"))
                _stageNumber = (int)options["stageNumber"];
            if (options.ContainsKey("isRealMulti"))
                _isRealMulti = (bool)options["isRealMulti"];

            if (options.ContainsKey("name1"))
                _name1 = (string)options["name1"];
            if (options.ContainsKey("nation1"))
                _nation1 = (string)options["nation1"];
            if (options.ContainsKey("name2"))
                _name2 = (string)options["name2"];
            if (options.ContainsKey("nation2"))
                _nation2 = (string)options["nation2"];
        }
        
        if (_gameMode == GameMode.GM_STAGE && _stageNumber <= Consts.MetaInfo.tutorialStage)
        {
            _isTutorial = true;
        }

        SetChild();
    }

    /// <summary>
    /// The device back key pauses only stage and challenge play; in multiplayer it does nothing.
    /// </summary>
    public override void BackKeyAction()
    {
        if (_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE)
            RunGameAction(GameAction.GA_PAUSE);
    }

    /// <summary>
    /// Sets only mode and stage, without rebinding or recomputing _isTutorial, so it must run
    /// before SetChild2 to affect car, ghost and popup choices.
    /// </summary>
    public void SetStage(GameMode gm, int stageNumber)
    {
        _gameMode = gm;
        _stageNumber = stageNumber;
    }

    /// <summary>
    /// Ticks every 0.25 s of scaled time, so it halts while timeScale is 0. With timer 60,
    /// _playTime hits 0 after 240 ticks but the loop needs &lt; 0, so it stops after 241 ticks at
    /// -0.25. Afterwards, challenge and multi trigger the clear action if still playing; stage
    /// debug runs just stop.
    /// </summary>
    IEnumerator TimerUpdate(float timer)
    {
        _playTime = timer;

        while (true)
        {
            Refresh();
            yield return new WaitForSeconds(0.25f);

            _playTime -= 0.25f;

            if (Consts.MetaInfo.debugRecord || _gameMode == GameMode.GM_MULTI)
            {
                // Records the player pose each tick and steps the ghost one frame. If the ghost
                // reports status 2 or 3, the loop exits before _ghostFrame is advanced.
                _myRecord.listPosition.Add(_player.transform.position);
                _myRecord.listEulerAngles.Add(_player.transform.eulerAngles);
                
                _ghostStatus = _ghost.SetAnimation(_ghostFrame, 0.25f);

                if (_ghostStatus == 2 || _ghostStatus == 3)
                {
                    break;
                }
            }

            if (_gameMode == GameMode.GM_MULTI)
            {
                // In multiplayer, the current pose window goes out every tick, just after
                // recording.
                SendGhostData();
            }

            _ghostFrame++;

            if (_playTime < 0)
                break;
        }

        if (_gameMode == GameMode.GM_CHALLENGE || _gameMode == GameMode.GM_MULTI)
        {
            if (_gP == GamePhase.GP_PLAYING)
                RunGameAction(GameAction.GA_GAMECLEAR);
        }
    }

    /// <summary>
    /// Only one counting loop runs at a time: if time is already left, the new amount is added and
    /// this call ends, and the running loop consumes it. With itemTimer 10, a use at 10 s and
    /// another 4 s later leaves 16 s.
    /// </summary>
    IEnumerator ItemTimerUpdate(int addTimer)
    {
        if (_itemTime != 0)
        {
            _itemTime += addTimer;

            yield return null;
        }
        else
        {
            _itemTime += addTimer;

            while (true)
            {
                Refresh();
                // Counts down in 0.1 s steps of scaled time. The loop can end slightly below 0, so
                // the value is then forced to 0 for the equality checks elsewhere.
                yield return new WaitForSeconds(0.1f);

                _itemTime -= 0.1f;

                if (_itemTime <= 0)
                    break;

            }

            _itemTime = 0;
        }

        // A last Refresh after the loop hides the timer panel and the shields once time reaches 0.
        Refresh();
    }

    /// <summary>
    /// For the player, picks the car from the player car list by the selected car index. Otherwise
    /// it picks a random obstacle car and, when Random.Range(0, 2) gives 0, turns it 180 degrees
    /// around Y. The prefab is loaded from the Ingame folder named by containerName and parented
    /// under the scene object with that name.
    /// </summary>
    private void SetCar(Vector3 pos, Vector3 rot, bool isPlayer = false)
    {
        string carName;

        if (isPlayer)
        {
            carName = Consts.MetaInfo.playerCarList[MonoSingleton<MainManager>.Instance.GetCarIndex()];
        }
        else
        {
            carName = Consts.MetaInfo.objCarList[Random.Range(0, Consts.MetaInfo.objCarList.Count)];
            rot += Random.Range(0, 2) != 1 ? Vector3.up * 180 : Vector3.zero;
        }

        string containerName = "Object";

        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + containerName + "/" + carName), GameObject.Find(containerName).transform);
        obj.transform.position = pos;
        obj.transform.eulerAngles = rot;
    }
    #endregion


    /// <summary>
    /// Points the on-screen arrow at the current mission spot (child 0) each frame. This happens in
    /// stage mode off the parking area and always in multiplayer. Otherwise it hides the arrow,
    /// including when no spots are left.
    /// </summary>
    void Update()
    {
        if (_missionObject == null)
            return;

        var missionShow = (_gameMode == GameMode.GM_STAGE && !_isOnParkingArea) || _gameMode == GameMode.GM_MULTI;

        if (missionShow && _missionObject.transform.childCount != 0)
        {
            if (_player != null)
            {
                _objDirection.gameObject.SetActive(true);

                var camera = GameObject.Find("MainCameraTarget").GetComponent<Camera>();

                var missionDir = (_missionObject.transform.GetChild(0).position - _player.transform.position).normalized;
                // Atan2(x, z) gives a heading in degrees measured clockwise from +Z, shifted into
                // 0–360. A target due east (x=1, z=0) gives 90.
                var missionAngle = Mathf.Atan2(missionDir.x, missionDir.z) / Mathf.PI * 180;
                if (missionAngle < 0)
                    missionAngle += 360;

                var cameraAngle = Mathf.Atan2(camera.transform.forward.x, camera.transform.forward.z) / Mathf.PI * 180;


                // The arrow is turned by camera heading minus target heading. With the camera
                // facing +Z (0) and the target east (90), Z becomes -90, a clockwise quarter turn,
                // so the arrow's direction matches the world relative to the view.
                _objDirection.transform.eulerAngles = new Vector3(0, 0, -missionAngle + cameraAngle);
            }
        }
        else
        {
            _objDirection.gameObject.SetActive(false);
        }

    }
    #region Refresh
    /// <summary>
    /// Central HUD redraw, called by the timers, crash and item handlers, RefreshMission and resume
    /// callbacks. It also runs the end-of-game checks at its bottom, so every state change is
    /// followed by a result check.
    /// </summary>
    public void Refresh()
    {   
        if (_gP != GamePhase.GP_GAMEEND)
            MonoSingleton<AudioManager>.Instance.PlayBGM("Sounds/BGM/Sn21", false);
        else
            MonoSingleton<AudioManager>.Instance.StopBGM();

        #region Refresh : Information
        // Control types 0 and 1 mirror the layout: the X positions swap sign and the item timer
        // grid fills from the other side.
        if (MonoSingleton<MainManager>.Instance.GetControlType() == 0)
        {
            _pnlBtns.transform.localPosition = new Vector2(-585, 212);
            _pnlParkingInfo.transform.localPosition = new Vector2(-444, 295);
            _btnBreakAccel.transform.localPosition = new Vector2(-467, -287);
            _btnGear.transform.localPosition = new Vector2(657-100, 210);
            _btnHand.transform.localPosition = new Vector2(452, -170);
            _pnlItemTimer.transform.localPosition = new Vector2(152, 0);
            _pnlItemTimer.startCorner = GridLayoutGroup.Corner.UpperLeft;
            _pnlItemTimer.childAlignment = TextAnchor.MiddleLeft;
        }
        else if (MonoSingleton<MainManager>.Instance.GetControlType() == 1)
        {
            _pnlBtns.transform.localPosition = new Vector2(685-100, 212);
            _pnlParkingInfo.transform.localPosition = new Vector2(444, 295);
            _btnBreakAccel.transform.localPosition = new Vector2(467, -287);
            _btnGear.transform.localPosition = new Vector2(-557, 210);
            _btnHand.transform.localPosition = new Vector2(-452, -170);
            _pnlItemTimer.transform.localPosition = new Vector2(-152, 0);
            _pnlItemTimer.startCorner = GridLayoutGroup.Corner.UpperRight;
            _pnlItemTimer.childAlignment = TextAnchor.MiddleRight;
        }
        #endregion


        #region Refresh : Pause Button
        // Pause is hidden in multiplayer, matching BackKeyAction.
        _btnPause.gameObject.SetActive(_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE);
        #endregion

        #region Refresh : Life
        if (_gameMode == GameMode.GM_STAGE)
        {
            _imgInfoBg1.gameObject.SetActive(true);
            _imgInfoBg2.gameObject.SetActive(false);
            _pnlLife.gameObject.SetActive(true);
            
            // Lives left cannot go below 0. With stageCrashCountMax 3 and two crashes, only life
            // image 0 stays on; image 2 then follows the star flag, whatever the life count.
            int remainCount = Mathf.Max(Consts.MetaInfo.stageCrashCountMax - _crashCount, 0);

            for (int i = 0; i < _imgLife.Count; i++)
            {
                _imgLife[i].gameObject.SetActive(i < remainCount);
            }
            
            _imgLife[2].gameObject.SetActive(_isGetStar);
        }

        if (_gameMode == GameMode.GM_CHALLENGE)
        {
            _imgInfoBg1.gameObject.SetActive(false);
            _imgInfoBg2.gameObject.SetActive(true);
            _pnlLife.gameObject.SetActive(false);
        }

        if (_gameMode == GameMode.GM_MULTI)
        {
            _imgInfoBg1.gameObject.SetActive(false);
            _imgInfoBg2.gameObject.SetActive(true);
            _pnlLife.gameObject.SetActive(false);
        }



        #endregion

        #region Refresh : Item
        _btnItem.gameObject.SetActive(_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE);

        // Item use stays enabled while less than three item durations are stacked. With itemTimer
        // 10, the button turns off once _itemTime reaches 30.
        _btnItem.interactable = _itemTime < (Consts.MetaInfo.itemTimer * 3);
        _lblItem.text = string.Format("{0}", MonoSingleton<MainManager>.Instance.GetItem(0));

        if (_itemTime <= 0)
        {
            _pnlItemTimer.gameObject.SetActive(false);
            // The shield objects sit at child 0, then child 3 of the player, and must keep those
            // names.
            _player.transform.GetChild(0).GetChild(3).Find("Shield").gameObject.SetActive(false);
            _player.transform.GetChild(0).GetChild(3).Find("Shield2").gameObject.SetActive(false);
        }
        else
        {
            #region Shader
            _pnlItemTimer.gameObject.SetActive(true);

            // While more time is left than itemBlickTimer, "Shield" is active; at or below it,
            // "Shield2" is used instead. Each time, the active shield's MeshRenderer is turned
            // off.
            if (_itemTime <= Consts.MetaInfo.itemBlickTimer)
            {
                _player.transform.GetChild(0).GetChild(3).Find("Shield").gameObject.SetActive(false);
                _player.transform.GetChild(0).GetChild(3).Find("Shield2").gameObject.SetActive(true);
                _player.transform.GetChild(0).GetChild(3).Find("Shield2").GetComponent<MeshRenderer>().enabled = false;
            }
            else
            {
                _player.transform.GetChild(0).GetChild(3).Find("Shield").gameObject.SetActive(true);
                _player.transform.GetChild(0).GetChild(3).Find("Shield2").gameObject.SetActive(false);
                _player.transform.GetChild(0).GetChild(3).Find("Shield").GetComponent<MeshRenderer>().enabled = false;
            }
            #endregion

            for (int i = 0; i < _imgItemTimer.Count; i++)
            {
                // Fill of slice i in item-duration units. With itemTimer 10 and _itemTime 15:
                // slice 0 is 1.5 (full, no text), slice 1 is 0.5 (half full, label 15 - 10 = 5),
                // and slice 2 is -0.5 (hidden).
                float tim = (_itemTime - Consts.MetaInfo.itemTimer * i) / Consts.MetaInfo.itemTimer;

                if (tim <= 0)
                {
                    _imgItemTimer[i].gameObject.SetActive(false);
                    continue;
                }
                
                _imgItemTimer[i].fillAmount = Mathf.Clamp01(tim);
                _imgItemTimer[i].gameObject.SetActive(true);

                if (tim > 0 && tim <= 1)
                {
                    // Only the partly filled slice shows a number: the whole seconds left inside
                    // that slice.
                    _imgItemTimer[i].transform.GetChild(1).GetComponent<Text>().text = string.Format("{0}", (int)_itemTime - Consts.MetaInfo.itemTimer * i);
                }
                else
                {
                    _imgItemTimer[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                }
                
            }
        }
        #endregion

        #region Refresh : Mission
        string post = string.Empty;
        if (_gameMode == GameMode.GM_STAGE)
        {   
            // Stage and multi show missions done over the total. With a total of 5 and 3 left, the
            // label reads "2 / 5"; challenge shows the clear count instead.
            post = (_remainMissionCountMax - _remainMissionCount)
                    + " / "
                    + _remainMissionCountMax;
        }
        if (_gameMode == GameMode.GM_CHALLENGE)
        {
            post = _missionClearCount.ToString();
        }

        if (_gameMode == GameMode.GM_MULTI)
        {
            post = (_remainMissionCountMax - _remainMissionCount)
                    + " / "
                    + _remainMissionCountMax;
        }

        // Pulses the mission icon up to 1.3 and back over two 0.5 s tweens when the label changes.
        // It skips the first fill from an empty label, so the initial setup does not pulse.
        if (_lblMission.text.CompareTo(post) != 0 && _lblMission.text.CompareTo(string.Empty) != 0)
        {
            _imgMission.transform.DOScale(1.3f, 0.5f).OnComplete(() =>
            {
                _imgMission.transform.DOScale(1f, 0.5f);
            });
        }

        _lblMission.text = post;
        #endregion


        #region Refresh : Camera
        var ct = _btnCameraCon.GetCameraType();
        var gearIndex = _btnGear.GetCursor();

        // Camera type 3 turns on the front overlay, the side mirrors and their cameras. The back
        // mirror and back camera also show when the gear cursor is 2.
        _imgFront.gameObject.SetActive(ct == 3);

        _leftMirror.gameObject.SetActive(ct == 3);
        _rightMirror.gameObject.SetActive(ct == 3);
        _backMirror.gameObject.SetActive(ct == 3 || gearIndex == 2);

        _leftCamera.gameObject.SetActive(ct == 3);
        _rightCamera.gameObject.SetActive(ct == 3);
        _backCamera.gameObject.SetActive(ct == 3 || gearIndex == 2);

        _lblTimer.gameObject.SetActive(_gameMode == GameMode.GM_CHALLENGE || _gameMode == GameMode.GM_MULTI || Consts.MetaInfo.debugRecord);
        // The int cast truncates, so 12.75 shows 12 and the final -0.25 shows 0.
        _lblTimer.text = string.Format("{0}", (int)_playTime);

        #endregion

        #region Refresh : Audio
        if (_gP == GamePhase.GP_PLAYING)
        {
            // The looping play sound is started only if it is not already playing, so repeated
            // Refresh calls do not stack copies; outside play it is stopped.
            if (!MonoSingleton<AudioManager>.Instance.IsPlayingSFX("Sounds/SFX/Sn1"))
            {
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn1", 0f, 0f, true);
            }
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn1");
        }
        #endregion

        // Tutorial pointer steps. On the parking area it points at the brake until the brake/accel
        // cursor is 2, then at gear image 3 on the side set by the control type. Off the parking
        // area, stage 1 points at the accelerator until its cursor is 1, and stage 2 points at
        // gear image 2 until the gear cursor is 2.
        if (_isTutorial && _gP == GamePhase.GP_PLAYING)
        {
            

            if (_isOnParkingArea)
            {
                if (_btnBreakAccel.GetCursor() != 2)
                {
                    _imgTutoPointer.SetTarget(_imgBreak.transform.position + Vector3.up * 20f + Vector3.right * 20f, new Vector3(1, -2, 0).normalized * 20f);
                }
                else if (MonoSingleton<MainManager>.Instance.GetControlType() == 0)
                {
                    _imgTutoPointer.SetTarget(_btnGear._imgGear[3].transform.position, Vector3.left * 20f);
                }
                else if (MonoSingleton<MainManager>.Instance.GetControlType() == 1)
                {
                    _imgTutoPointer.SetTarget(_btnGear._imgGear[3].transform.position, Vector3.right * 20f, true);
                }
                else
                {
                    _imgTutoPointer.Hide();
                }
            }
            else
            {
                if (_stageNumber == 1)
                {
                    if (_btnBreakAccel.GetCursor() != 1)
                    {
                        _imgTutoPointer.SetTarget(_imgAccel.transform.position, new Vector3(1, -2, 0).normalized * 20f);
                    }
                    else
                    {
                        _imgTutoPointer.Hide();
                    }
                }
                else if (_stageNumber == 2)
                {
                    if (_btnGear.GetCursor() != 2)
                    {
                        if (MonoSingleton<MainManager>.Instance.GetControlType() == 0)
                        {
                            _imgTutoPointer.SetTarget(_btnGear._imgGear[2].transform.position, Vector3.left * 20f);
                        }
                        else if (MonoSingleton<MainManager>.Instance.GetControlType() == 1)
                        {
                            _imgTutoPointer.SetTarget(_btnGear._imgGear[2].transform.position, Vector3.right * 20f, true);
                        }
                        else
                        {
                            _imgTutoPointer.Hide();
                        }
                    }
                    else
                    {
                        _imgTutoPointer.Hide();
                    }
                }
                else
                {
                    _imgTutoPointer.Hide();
                }
            }
        }
        else
        {
            _imgTutoPointer.Hide();
        }

        
        // End checks run only during play. Missions finished and lives used up both go to
        // GA_GAMECLEAR, which sorts out which one happened. GA_GAMECLEAR sets _gP to GAMEEND
        // before its own Refresh, so this block does not re-enter.
        if (_gP == GamePhase.GP_PLAYING)
        {
            int remainCount = 0;

            // Each mode has its own crash limit. With multiCrashCountMax 3 and three crashes,
            // remainCount is 0 and the result is a loss.
            if (_gameMode == GameMode.GM_STAGE)
                remainCount = Mathf.Max(Consts.MetaInfo.stageCrashCountMax - _crashCount, 0);
            if (_gameMode == GameMode.GM_CHALLENGE)
                remainCount = Mathf.Max(Consts.MetaInfo.challengeCrashCountMax - _crashCount, 0);
            if (_gameMode == GameMode.GM_MULTI)
                remainCount = Mathf.Max(Consts.MetaInfo.multiCrashCountMax - _crashCount, 0);

            // Mission Clear
            if (_remainMissionCount <= 0)
            {
                RunGameAction(GameAction.GA_GAMECLEAR);
            }
            else if (remainCount <= 0)
            {
                RunGameAction(GameAction.GA_GAMECLEAR);
            }
            

            // Challenge mode also ends here once its countdown has gone below zero, besides the
            // check in TimerUpdate.
            if (_gameMode == GameMode.GM_CHALLENGE)
            {
                if (_playTime < 0)
                    RunGameAction(GameAction.GA_GAMECLEAR);
            }
        }
    }



    /// <summary>
    /// While an item effect runs (_itemTime not 0), a crash plays its sound but is not counted and
    /// does not stop the car. The crash particle appears only in stage mode, outside camera type 3,
    /// and not on the crash that reaches the limit. With a limit of 3, crashes 1 and 2 spawn it and
    /// crash 3 does not.
    /// </summary>
    public void AddCrashCount(Vector3 crashPoint)
    {
        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn2", 0f, 0f);

        if (_itemTime == 0)
        {
            _crashCount++;

            _player.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        if (_btnCameraCon.GetCameraType() != 3 && _gameMode == GameMode.GM_STAGE && _crashCount != Consts.MetaInfo.stageCrashCountMax && _itemTime == 0)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Crash"), crashPoint, Quaternion.identity);
        }

        Refresh();
    }

    /// <summary>
    /// Coins are reported to MainManager with the stage and item index. A life undoes one crash,
    /// never going below 0. A star sets the bonus flag. Other types only cause a redraw.
    /// </summary>
    public void GetItem(ItemObject.ItemType type, int itemIndex)
    {
        if (type == ItemObject.ItemType.coin)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn7", 0f, 0f);
            MonoSingleton<MainManager>.Instance.GetStageCoinItem(_stageNumber, itemIndex);
        }

        if (type == ItemObject.ItemType.life)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn8", 0f, 0f);
            _crashCount = Mathf.Max(0, _crashCount - 1);
        }

        if (type == ItemObject.ItemType.star)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn7", 0f, 0f);
            _isGetStar = true;
        }

        Refresh();
    }

    public int GetCrashCount()
    {
        return _crashCount;
    }

    /// <summary>
    /// Called with the parking-area state and whether a mission was just cleared. It re-reads the
    /// remaining count from the mission parent's children, so progress rises only as spots leave
    /// that parent.
    /// </summary>
    public void RefreshMission(bool pIsOnParkingArea, bool clearMission = false)
    {
        _isOnParkingArea = pIsOnParkingArea;

        if (clearMission)
        {
            _isTutorial = false;
        }

        if (_remainMissionCountMax == 0)
            _remainMissionCountMax = _missionObject.transform.childCount;

        // Each challenge clear adds to the score, parks a copy of the player's car at the spot
        // where the player stopped, and moves the player back to the start pose.
        if (clearMission && _gameMode == GameMode.GM_CHALLENGE)
        {
            _missionClearCount++;

            var tmpPos = _player.transform.position;
            var tmpRot = _player.transform.eulerAngles;
            _player.transform.position = startPos;
            _player.transform.eulerAngles = startRotate;

            SetCar(tmpPos, tmpRot, true);
        }

        if (_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_MULTI)
        {
            for (int i = 0; i < _missionObject.transform.childCount; i++)
            {
                // Only the first remaining spot stays active, so the player sees one target at a
                // time.
                _missionObject.transform.GetChild(i).gameObject.SetActive(i == 0);

                // Each spot gets one particle generator, named "ParticleGenerator" so that later
                // calls find it and skip the spot.
                if (_missionObject.transform.GetChild(i).Find("ParticleGenerator") == null)
                {
                    var missionParticle = MonoSingleton<UIManager>.Instance.SetParticleGenerator(_missionObject.transform.GetChild(i), "Particle_Point", MonoSingleton<UIManager>.Instance.GetView(GetViewName()));
                    missionParticle.transform.name = "ParticleGenerator";
                    missionParticle.transform.localPosition = new Vector3(0, 2f, 0);
                    missionParticle.transform.eulerAngles = Vector3.zero;
                    // Divides by the particle's current lossy scale so that its world scale comes
                    // out near 1 under scaled parents. For example, a lossy scale of 2 gives a
                    // local scale of 0.5.
                    missionParticle.transform.localScale = new Vector3(1f / missionParticle.transform.lossyScale.x, 1f / missionParticle.transform.lossyScale.y, 1f / missionParticle.transform.lossyScale.z	);
                }
            }
        }

        _remainMissionCount = _missionObject.transform.childCount;

        Refresh();
    }

    /// <summary>
    /// Central handler for game actions. Several cases call it again with a follow-up action, and
    /// every scene change goes through GA_SCENECHANGE with a "callback" entry.
    /// </summary>
    public void RunGameAction(GameAction action, Dictionary<string, object> pDic = null)
    {
        switch (action)
        {
            case GameAction.GA_PAUSE:
            {
                // Multiplayer keeps time running while the pause popup is open; the other modes
                // freeze time until "continue" sets it back to 1.
                if (_gameMode == GameMode.GM_MULTI)
                    Time.timeScale = 1;
                else
                    Time.timeScale = 0;


                // Sends each hold-type control a pointer-up with no event data so none of them
                // stays held under the popup.
                _btnBreakAccel.OnPointerUp(null);
                _btnHand.OnPointerUp(null);
                _btnGear.OnPointerUp(null);
                    


                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("retry", (Consts.LambdaFunc) delegate ()
                {
                    RunGameAction(GameAction.GA_RETRY);
                });
                dic.Add("continue", (Consts.LambdaFunc) delegate ()
                {
                    Time.timeScale = 1;
                    Refresh();
                });
                dic.Add("exit", (Consts.LambdaFunc) delegate ()
                {
                    RunGameAction(GameAction.GA_EXIT);
                });
                dic.Add("multi", _gameMode == GameMode.GM_MULTI);

                MonoSingleton<UIManager>.Instance.Show<GamePausePopup>(dic);
                break;
            }
            case GameAction.GA_ITEMUSE:
            {
                // If the player has item 0, one is used and the effect timer starts or grows.
                // Otherwise time freezes and the shop opens; closing it resumes time and redraws.
                if (MonoSingleton<MainManager>.Instance.GetItem(0) > 0)
                {
                    Time.timeScale = 1;

                    MonoSingleton<MainManager>.Instance.UseItem(0);

                    StartCoroutine(ItemTimerUpdate(Consts.MetaInfo.itemTimer));
                }
                else
                {
                    Time.timeScale = 0;
                    
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("exit", (Consts.LambdaFunc) delegate ()
                    {
                        Time.timeScale = 1;
                        Refresh();
                    });
                    dic.Add("isItem", true);
                    MonoSingleton<UIManager>.Instance.Show<ShopPopup>(dic);
                }
                break;
            }
            case GameAction.GA_GAMECLEAR:
            {
                // Runs once per match: _gP becomes GAMEEND before the Refresh call, which also
                // stops the looping sound and the end checks.
                if (_gP != GamePhase.GP_GAMEEND)
                {
                    _gP = GamePhase.GP_GAMEEND;
                    Refresh();

                    if (_gameMode == GameMode.GM_STAGE)
                    {
                        // Stars earned are the lives left plus one if the star item was taken.
                        // With a limit of 3, one crash and the star, that is 2 + 1 = 3.
                        int count = Mathf.Max(Consts.MetaInfo.stageCrashCountMax - _crashCount, 0);

                        if (_remainMissionCount <= 0)
                        {
                            // success
                            Time.timeScale = 0;

                            // Gold, star and reward are read before ClearStage and gold again
                            // after it, so the result popup gets before and after values for each.
                            var preGold = MonoSingleton<MainManager>.Instance.GetUserGold();

                            var preStar = MonoSingleton<MainManager>.Instance.GetStageStar(_stageNumber);

                            var preReward = MonoSingleton<MainManager>.Instance.GetRewardPresentScore();
                            var addReward = MonoSingleton<MainManager>.Instance.ClearStage(_stageNumber, count + (_isGetStar ? 1 : 0));
                            var aftReward = preReward + addReward;

                            var aftGold = MonoSingleton<MainManager>.Instance.GetUserGold();

                            Consts.LambdaFunc retry = () =>
                            {
                                RunGameAction(GameAction.GA_RETRY);
                            };
                            Consts.LambdaFunc next = () =>
                            {
                                RunGameAction(GameAction.GA_NEXT);
                            };
                            Consts.LambdaFunc exit = () =>
                            {
                                RunGameAction(GameAction.GA_EXIT);
                            };

                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add("mode", _gameMode);
                            dic.Add("win", true);
                            dic.Add("gold", preGold);
                            dic.Add("gold2", aftGold);
                            dic.Add("star", preStar);
                            dic.Add("star2", count + (_isGetStar ? 1 : 0));
                            dic.Add("reward", preReward);
                            dic.Add("reward2", aftReward);
                            dic.Add("retry", retry);
                            dic.Add("next", next);
                            dic.Add("exit", exit);
                            
                            MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);
                        }
                        else if (count <= 0)
                        {
                            // fail 
                            Time.timeScale = 0;

                            // On a loss, the popup shows "done / total" missions and the price of
                            // the next continue. Its "next" button runs GA_CONTINUE instead of
                            // going to the next stage.
                            var mission = (_remainMissionCountMax - _remainMissionCount)
                                        + " / "
                                        + _remainMissionCountMax;

                            Consts.LambdaFunc retry = () =>
                            {
                                RunGameAction(GameAction.GA_RETRY);
                            };
                            Consts.LambdaFunc next = () =>
                            {
                                RunGameAction(GameAction.GA_CONTINUE);
                            };
                            Consts.LambdaFunc exit = () =>
                            {
                                RunGameAction(GameAction.GA_EXIT);
                            };

                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add("mode", _gameMode);
                            dic.Add("win", false);
                            dic.Add("star", count);
                            dic.Add("star2", count);
                            dic.Add("mission", mission);
                            dic.Add("continue", MonoSingleton<MainManager>.Instance.ContinueGold(_continueCount));
                            dic.Add("retry", retry);
                            dic.Add("next", next);
                            dic.Add("exit", exit);
                            
                            MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);
                        }

                        // Achievement and leaderboard checks run after either stage result.
                        MonoSingleton<MainManager>.Instance.CheckAchievement(Consts.CompleteType.CT_STAGE);
                        MonoSingleton<MainManager>.Instance.CheckLeaderboard(Consts.CompleteType.CT_STAGE);
                    }

                    if (_gameMode == GameMode.GM_CHALLENGE)
                    {
                        // Challenge mode always ends with a result popup. Gold is read before and
                        // after ClearChallenge, and the clear count becomes the score.
                        var preGold = MonoSingleton<MainManager>.Instance.GetUserGold();
                        MonoSingleton<MainManager>.Instance.ClearChallenge(_missionClearCount);
                        var aftGold = MonoSingleton<MainManager>.Instance.GetUserGold();

                        Time.timeScale = 0;

                        var mission = _missionClearCount.ToString();

                        Consts.LambdaFunc retry = () =>
                        {
                            RunGameAction(GameAction.GA_RETRY);
                        };
                        Consts.LambdaFunc exit = () =>
                        {
                            RunGameAction(GameAction.GA_EXIT);
                        };

                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("gold", preGold);
                        dic.Add("gold2", aftGold);
                        dic.Add("mode", _gameMode);
                        dic.Add("mission", mission);
                        dic.Add("retry", retry);
                        dic.Add("exit", exit);
                        
                        MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);

                        MonoSingleton<MainManager>.Instance.SetAddScore((int)Consts.GAMEMODE.CHALLENGE, _missionClearCount);
                        MonoSingleton<MainManager>.Instance.CheckAchievement(Consts.CompleteType.CT_CHALLENGE);
                        MonoSingleton<MainManager>.Instance.CheckLeaderboard(Consts.CompleteType.CT_CHALLENGE);
                    }

                    if (_gameMode == GameMode.GM_MULTI)
                    {
                        int count = Mathf.Max(Consts.MetaInfo.multiCrashCountMax - _crashCount, 0);
                        
                        Dictionary<string, object> dic = new Dictionary<string, object>();

                        // A ghost status of 2 zeroes the player's lives, leading to the loss
                        // branch. A status of 3 zeroes the remaining missions, leading to the win
                        // branch. Only when neither happened is the debug record written, with the
                        // frame at which the player cleared or ran out of lives.
                        if (_ghostStatus == 2)
                        {
                            count = 0;
                        }
                        else if (_ghostStatus == 3)
                        {
                            _remainMissionCount = 0;
                        }
                        else
                        {
                            if (Consts.MetaInfo.debugRecord)
                            {
                                if (_remainMissionCount <= 0)
                                {
                                    _myRecord.gameClearFrame = _ghostFrame;
                                }
                                else if (count <= 0)
                                {
                                    _myRecord.gameOverFrame = _ghostFrame;
                                }

                                MonoSingleton<FileManager>.Instance.WriteRecordCar(_myRecord, _stageNumber);
                            }
                        }

                        bool win;

                        if (_remainMissionCount <= 0)
                        {
                            win = true;

                            Time.timeScale = 0;

                            dic.Add("mode", _gameMode);
                            dic.Add("win", win);
                            dic.Add("name1", _name1);
                            dic.Add("nation1", _nation1);
                            dic.Add("name2", _name2);
                            dic.Add("nation2", _nation2);
                            dic.Add("isRealMulti", _isRealMulti);
                            
                            Consts.LambdaFunc retry = () =>
                            {
                                RunGameAction(GameAction.GA_RETRY);
                            };
                            Consts.LambdaFunc exit = () =>
                            {
                                RunGameAction(GameAction.GA_EXIT);
                            };

                            dic.Add("retry", retry);
                            dic.Add("exit", exit);

                            // Total samples sent so far is the dropped count plus the window size.
                            // With 40 dropped and 5 in the window, the clear frame is 45. It is
                            // set before the final send appends one more pose.
                            _mySendRecord.gameClearFrame = _mySendRecord.length + _mySendRecord.listPosition.Count;
                            
                            SendGhostData();

                        }
                        else if (count <= 0)
                        {
                            win = false;

                            Time.timeScale = 0;

                            dic.Add("mode", _gameMode);
                            dic.Add("win", win);
                            dic.Add("name1", _name1);
                            dic.Add("nation1", _nation1);
                            dic.Add("name2", _name2);
                            dic.Add("nation2", _nation2);
                            dic.Add("isRealMulti", _isRealMulti);

                            Consts.LambdaFunc retry = () =>
                            {
                                RunGameAction(GameAction.GA_RETRY);
                            };
                            Consts.LambdaFunc exit = () =>
                            {
                                RunGameAction(GameAction.GA_EXIT);
                            };

                            dic.Add("retry", retry);
                            dic.Add("exit", exit);

                            _mySendRecord.gameOverFrame = _mySendRecord.length + _mySendRecord.listPosition.Count;
                            
                            SendGhostData();
                        }
                        else
                        {
                            // 유령차 한테 졌음
                            win = false;

                            // This branch is reached with missions left and lives left, for
                            // example when the timer ran out. No clear or game-over frame is sent.
                            Time.timeScale = 0;

                            dic.Add("mode", _gameMode);
                            dic.Add("win", win);
                            dic.Add("name1", _name1);
                            dic.Add("nation1", _nation1);
                            dic.Add("name2", _name2);
                            dic.Add("nation2", _nation2);
                            dic.Add("isRealMulti", _isRealMulti);
                            
                            Consts.LambdaFunc retry = () =>
                            {
                                RunGameAction(GameAction.GA_RETRY);
                            };
                            Consts.LambdaFunc exit = () =>
                            {
                                RunGameAction(GameAction.GA_EXIT);
                            };

                            dic.Add("retry", retry);
                            dic.Add("exit", exit);
                        }
                       
                        // The multi result is always recorded, and a win adds one point to the
                        // multi score before the achievement and leaderboard checks.
                        MonoSingleton<MainManager>.Instance.ClearMulti(win);
                        MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);
                        if (win)
                            MonoSingleton<MainManager>.Instance.SetAddScore((int)Consts.GAMEMODE.MULTI, 1);
                        MonoSingleton<MainManager>.Instance.CheckAchievement(Consts.CompleteType.CT_MULTI);
                        MonoSingleton<MainManager>.Instance.CheckLeaderboard(Consts.CompleteType.CT_MULTI);
                    }
                }
                break;
            }
            case GameAction.GA_RETRY:
            {
                // Leaving a multiplayer match first tells the opponent's side through
                // SendGameExit.
                if (_gameMode == GameMode.GM_MULTI)
                {
                    MonoSingleton<AdaptManager>.Instance.SendGameExit();
                }

                // The ad type is 0 for stages up to 20, 1 for later stages, 2 for challenge and -1
                // for multiplayer. SetFullAds is called inside the scene-load lambda, so it runs
                // only when that callback fires.
                var adsType = -1;
                if (_gameMode == GameMode.GM_STAGE)
                {
                    if (_stageNumber <= 20)
                    {
                        adsType = 0;
                    }
                    else
                    {
                        adsType = 1;
                    }
                }

                if (_gameMode == GameMode.GM_CHALLENGE)
                {
                    adsType = 2;
                }

                // Stage and challenge reload the game scene with the same stage, mode and player
                // names. Multiplayer instead goes back to the main scene with the "isMulti" flag.
                if (_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE)
                {
                    var dic2 = new Dictionary<string, object>();
                    dic2.Add("name1", _name1);
                    dic2.Add("nation1", _nation1);
                    dic2.Add("name2", _name2);
                    dic2.Add("nation2", _nation2);

                    Consts.LambdaFunc move = () =>
                    {
                        MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), _stageNumber, _gameMode, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), dic2);
                    };

                    var dic = new Dictionary<string, object>();
                    dic.Add("callback", move);

                    RunGameAction(GameAction.GA_SCENECHANGE, dic);
                }

                if (_gameMode == GameMode.GM_MULTI)
                {
                    var dic2 = new Dictionary<string, object>();
                    dic2.Add("isMulti", true);

                    Consts.LambdaFunc move = () =>
                    {
                        MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), dic2);
                    };

                    var dic = new Dictionary<string, object>();
                    dic.Add("callback", move);

                    RunGameAction(GameAction.GA_SCENECHANGE, dic);
                }


                break;
            }
            case GameAction.GA_NEXT:
            {
                var adsType = -1;
                if (_gameMode == GameMode.GM_STAGE)
                {
                    if (_stageNumber <= 20)
                    {
                        adsType = 0;
                    }
                    else
                    {
                        adsType = 1;
                    }
                }

                if (_gameMode == GameMode.GM_CHALLENGE)
                {
                    adsType = 2;
                }

                var dic2 = new Dictionary<string, object>();
                dic2.Add("name1", _name1);
                dic2.Add("nation1", _nation1);
                dic2.Add("name2", _name2);
                dic2.Add("nation2", _nation2);

                Consts.LambdaFunc move = () =>
                {
                    // Loads the game scene at the next stage number in the same mode.
                    MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), _stageNumber + 1, _gameMode, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), dic2);
                };

                var dic = new Dictionary<string, object>();
                dic.Add("callback", move);

                RunGameAction(GameAction.GA_SCENECHANGE, dic);

                break;
            }
            case GameAction.GA_CONTINUE:
            {
                // Resuming sets _crashCount to 0 so the life check passes, and sets _gP back to
                // PLAYING so the end checks run again. The higher _continueCount raises the index
                // used to price the next continue.
                if (MonoSingleton<MainManager>.Instance.ContinueGame(_continueCount))
                {
                    Time.timeScale = 1;

                    _continueCount++;
                    _crashCount = 0;
                    _gP = GamePhase.GP_PLAYING;
                    
                    Refresh();
                }
                else
                {
                    Debug.Log("GameView RunGameAction case GameAction.GA_CONTINUE Gold not has");

                    Time.timeScale = 1;

                    _continueCount++;
                    _crashCount = 0;
                    _gP = GamePhase.GP_PLAYING;
                    Refresh();
                }

                break;
            }
            case GameAction.GA_EXIT:
            {
                if (_gameMode == GameMode.GM_MULTI)
                {
                    MonoSingleton<AdaptManager>.Instance.SendGameExit();
                }

                var adsType = -1;
                if (_gameMode == GameMode.GM_STAGE)
                {
                    if (_stageNumber <= 20)
                    {
                        adsType = 0;
                    }
                    else
                    {
                        adsType = 1;
                    }
                }

                if (_gameMode == GameMode.GM_CHALLENGE)
                {
                    adsType = 2;
                }

                Consts.LambdaFunc move = () =>
                {
                    // Exit always returns to the main scene as stage 0 in stage mode, with no
                    // options.
                    MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), null);
                };

                var dic = new Dictionary<string, object>();
                dic.Add("callback", move);

                RunGameAction(GameAction.GA_SCENECHANGE, dic);
                break;
            }
            case GameAction.GA_SCENECHANGE:
            {
                // pDic must hold a "callback" entry. If the review prompt can show, it asks first;
                // either answer records the choice and then runs the callback, so the scene change
                // still happens.
                Consts.LambdaFunc callback = pDic["callback"] as Consts.LambdaFunc;

                if (MonoSingleton<MainManager>.Instance.GetCanReviewPopup())
                {
                    Consts.LambdaFunc yes = () =>
                    {
                        MonoSingleton<MainManager>.Instance.SetReview(true);
                        MonoSingleton<AdaptManager>.Instance.SendReview(MonoSingleton<MainManager>.Instance.packageName);

                        callback();
                    };
                    Consts.LambdaFunc no = () =>
                    {
                        MonoSingleton<MainManager>.Instance.SetReview(false);
                        
                        callback();
                    };
                    var dic2 = new Dictionary<string, object>();
                    dic2.Add("type", MessagePopupType.MP_TYPE_YESNO);
                    dic2.Add("msg", MonoSingleton<TextManager>.Instance.GetText(TextList.REVIEW));
                    dic2.Add("ads", false);
                    dic2.Add("yes", yes);
                    dic2.Add("no", no);
                    MonoSingleton<UIManager>.Instance.Show<MessagePopup>(dic2);
                }
                else
                {
                    callback();
                }
                break;
            }
            case GameAction.GA_SELFDISCONNECT:
            {
                // Outside multiplayer, a disconnect only pauses, and only when this view is on
                // top.
                if (_gameMode != GameMode.GM_MULTI)
                {
                    if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
                    {
                        RunGameAction(GameAction.GA_PAUSE);
                    }
                }
                else
                {
                    // Setting the crash count to the limit makes the lives left 0, so the result
                    // normally lands in the multi loss branch.
                    _crashCount = Consts.MetaInfo.multiCrashCountMax;
                    RunGameAction(GameAction.GA_GAMECLEAR);
                }
                    
                break;
            }
            case GameAction.GA_ENEMYDISCONNECT:
            {
                if (_gameMode != GameMode.GM_MULTI)
                {
                    if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
                    {
                        RunGameAction(GameAction.GA_PAUSE);
                    }
                }
                else
                {
                    // With no missions left, the multi result takes the win branch.
                    _remainMissionCount = 0;
                    RunGameAction(GameAction.GA_GAMECLEAR);
                }
                break;
            }
        }
    }
    #endregion

    #region Buttons
    /// <summary>
    /// All three handlers ignore clicks when another view is on top or when the inherited
    /// lockButton flag is set.
    /// </summary>
    protected void OnClickPause(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
        {
            return;
        }

        if (lockButton == true)
        {
            return;
        }

        Utils.PlayClickAction(_btnPause.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        RunGameAction(GameAction.GA_PAUSE);
        Debug.Log("OnClickPause");
    }

    protected void OnClickItem(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
        {
            return;
        }

        if (lockButton == true)
        {
            return;
        }

        Utils.PlayClickAction(_btnItem.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");

        RunGameAction(GameAction.GA_ITEMUSE);
        Debug.Log("OnClickItem");
    }

    protected void OnClickCamera(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
        {
            return;
        }

        if (lockButton == true)
        {
            return;
        }

        // Switches the camera mode. Mirror and camera visibility follow on the next Refresh, since
        // this handler does not redraw.
        _btnCameraCon.ChangeCameraStatus();

        Utils.PlayClickAction(_btnCamera.transform);
        Utils.PlayClickSound("Sounds/SFX/Sn5");
        Debug.Log("OnClickCamera");
    }
    #endregion

    #region USING CROSS NETWORK 
    public void SendGhostData()
    {
        // Poses are scaled by 10 before sending, and RecvGhostData divides by 10, so both sides
        // must use the same factor. The window keeps at most five poses; each dropped position
        // raises length, so the receiver can tell the absolute index. After 7 sends, the window
        // holds poses 3–7 and length is 2.
        _mySendRecord.listPosition.Add(_player.transform.position * 10f);
        _mySendRecord.listEulerAngles.Add(_player.transform.eulerAngles * 10f);

        if (_mySendRecord.listPosition.Count > 5)
        {
            _mySendRecord.listPosition.RemoveAt(0);
            _mySendRecord.length++;
        }

        // The angle list is trimmed in step with the position list. Only the position trim raises
        // length, because both lists grow by one per call.
        if (_mySendRecord.listEulerAngles.Count > 5)
        {
            _mySendRecord.listEulerAngles.RemoveAt(0);
        }

        SendGhostData(JsonUtility.ToJson(_mySendRecord));
    }

    public void SendGhostData(string str)
    {
        MonoSingleton<AdaptManager>.Instance.SendGameCrossData(str);
    }

    /// <summary>
    /// Expects _ghost to exist, so it must only run in a match where SetChild2 created the ghost.
    /// It undoes the ×10 scaling, loads the window at the sender's offset and copies the sender's
    /// clear and game-over frames.
    /// </summary>
    public void RecvGhostData(string str)
    {
        var tmpRecord = JsonUtility.FromJson<Consts.RecordCar>(str);

        for (int i = 0; i < tmpRecord.listPosition.Count; i++)
        {
            tmpRecord.listPosition[i] = tmpRecord.listPosition[i] / 10f;
        }
        for (int i = 0; i < tmpRecord.listEulerAngles.Count; i++)
        {
            tmpRecord.listEulerAngles[i] = tmpRecord.listEulerAngles[i] / 10f;
        }
        _ghost.GetRecordCar().SetData(tmpRecord.listPosition, tmpRecord.listEulerAngles, tmpRecord.length);
        _ghost.GetRecordCar().gameClearFrame = tmpRecord.gameClearFrame;
        _ghost.GetRecordCar().gameOverFrame = tmpRecord.gameOverFrame;
    }
    #endregion
}
