/*
 * Sets up a stage on Start. It empties UIRoot and can rebuild everything under GameRoot from
 * prefabs. It creates a UI camera and a main camera when none exist, then shows GameView through
 * UIManager and caches the player controller and mission object. RefreshObject records each child
 * of the Plane, Object, Player and MissionObject groups into GSE_SubClass entries, with transform
 * values scaled by ten and rounded to ints. It then destroys the originals and instantiates
 * Resources prefabs, chosen by name, at the recorded transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using Consts;
using System;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Passed unchanged to GameView under the "gameMode" key when Start shows it.
    /// </summary>
    public GameMode gameMode;


    PlayerController _carControl;
    GameView _gameView;
    GameObject _missionObject;

    /// <summary>
    /// When true, Start rebuilds the GameRoot groups before creating cameras; set it to false to
    /// keep the scene objects as placed.
    /// </summary>
    public bool refreshObject = true;


    private void Start()
    {

        // UIRoot must exist or this throws. DestroyImmediate is needed because Destroy waits until
        // frame end, so childCount would never drop and the loop would not end.
        GameObject _uiRoot = GameObject.Find("UIRoot");
        while (_uiRoot.transform.childCount > 0)
        {
            DestroyImmediate(_uiRoot.transform.GetChild(0).gameObject);
        }

        if (refreshObject)
        {
            RefreshObject();

        }



        // Instantiate UICamera
        if (GameObject.Find("UICamera") == null)
        {
            GameObject uiCameraObj = Instantiate(new GameObject());
            uiCameraObj.name = "UICamera";
            // With a 39.6 degree vertical field of view at distance 1000, the visible height is 2
            // × 1000 × tan(19.8°) ≈ 720 units. The view therefore covers y 0 to 720 around the
            // centre at 360, and farClipPlane 1200 keeps z = 0 in range.
            uiCameraObj.transform.localPosition = new Vector3(640, 360, -1000);
            Camera uiCameraComp = uiCameraObj.AddComponent<Camera>();
            uiCameraComp.clearFlags = CameraClearFlags.Depth;
            // If no layer is named UI, NameToLayer returns -1 and 1 << -1 shifts by 31, so the
            // mask selects only layer 31.
            uiCameraComp.cullingMask = 1 << LayerMask.NameToLayer("UI");
            uiCameraComp.fieldOfView = 39.6f;
            uiCameraComp.farClipPlane = 1200;
        }


        // Instantiate MainCamera
        if (GameObject.Find("MainCamera") == null)
        {
            GameObject mainCameraObj = Instantiate(new GameObject());
            mainCameraObj.name = "MainCamera";
            // This is only created when no object named MainCamera exists; the position and
            // 52-degree downward tilt are its initial view, and CameraTraking is attached to the
            // same object.
            mainCameraObj.transform.localPosition = new Vector3(3.23f, 48, -30.96f);
            mainCameraObj.transform.localEulerAngles = new Vector3(52, 0, 0);
            Camera mainCameraComp = mainCameraObj.AddComponent<Camera>();
            mainCameraComp.clearFlags = CameraClearFlags.SolidColor;

            CameraTraking cameraTracking = mainCameraObj.AddComponent<CameraTraking>();
        }

        // Show GameView
        Dictionary<string, object> viewInfo = new Dictionary<string, object>();
        // stageNumber is always 1 here; the dictionary goes to the view named by
        // GameView.GetViewName.
        viewInfo.Add("gameMode", gameMode);
        viewInfo.Add("stageNumber", 1);
        MonoSingleton<UIManager>.Instance.Show(GameView.GetViewName(), viewInfo);
        _gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();

        // Throws NullReferenceException if no active object named Player exists.
        _carControl = GameObject.Find("Player").GetComponent<PlayerController>();
        // transform.Find only searches direct children, so this object must have a child named
        // MissionObject or .gameObject throws.
        _missionObject = transform.Find("MissionObject").gameObject;

        // Set Child
        _gameView.SetChild2();
    }

    void Update()
    {

    }

    /// <summary>
    /// Runs in three phases over GameRoot: record every child of the four groups, destroy them,
    /// then instantiate prefabs from the records.
    /// </summary>
    void RefreshObject()
    {
        GameObject _tempObject;
        _tempObject = GameObject.Find("GameRoot");


        GSE_MainClass GSE_SD_TEST_MainClass_tempInstantiate_List = new GSE_MainClass();
        // When GameRoot is missing, the recording loop and the clear phase are skipped and no
        // records are made.
        if (_tempObject != null)

            for (int _gse_count1 = 0; _gse_count1 < _tempObject.transform.childCount; _gse_count1++)
            {
                List<GSE_SubClass> _tempgSE_SubClass = null;
                GameObject _child_Obj = _tempObject.transform.GetChild(_gse_count1).gameObject;
                // Only children named Plane, Object, Player or MissionObject are recorded; any
                // other group leaves the list null and is skipped.
                if (_child_Obj.name.CompareTo("Plane") == 0)
                    _tempgSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlane;

                if (_child_Obj.name.CompareTo("Object") == 0)
                    _tempgSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGameObject;

                if (_child_Obj.name.CompareTo("Player") == 0)
                    _tempgSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlayer;

                if (_child_Obj.name.CompareTo("MissionObject") == 0)
                    _tempgSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGameMissionObject;

                if (_tempgSE_SubClass != null)
                {
                    for (int _inGame_count1 = 0; _inGame_count1 < _child_Obj.transform.childCount; _inGame_count1++)
                    {
                        Transform _list_child_Obj = _child_Obj.transform.GetChild(_inGame_count1);



                        GSE_SubClass _tempSubClassL = new GSE_SubClass();
                        _tempSubClassL.Name = _list_child_Obj.name;

                        // Player entries are renamed PlayerCar whatever their scene name, so the
                        // rebuild always loads Prefabs/Ingame/Player/PlayerCar.
                        if (_tempgSE_SubClass == GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlayer)
                        {
                            _tempSubClassL.Name = "PlayerCar";
                        }

                        // Values are stored as tenths rounded to ints, which keeps 0.1 precision:
                        // x = 3.46 becomes 34.6, rounds to 35 and is restored as 3.5. Math.Round
                        // rounds a midpoint to even, so an exact 12.5 becomes 12.
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localPosition.x * 10, 0)); // local 값으로 기록
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localPosition.y * 10, 0));
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localPosition.z * 10, 0));

                        // eulerAngles are read in the 0 to 360 range, so a rotation of -10 degrees
                        // is stored as 3500.
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localRotation.eulerAngles.x * 10, 0));
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localRotation.eulerAngles.y * 10, 0));
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localRotation.eulerAngles.z * 10, 0));

                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localScale.x * 10, 0));
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localScale.y * 10, 0));
                        _tempSubClassL.Transform.Add((int)Math.Round(_list_child_Obj.transform.localScale.z * 10, 0));

                        // Only carts and patrol cars get Option values, always in the order
                        // _moveVelo, _waitTime, _distance, each in tenths; the rebuild reads them
                        // back by index 0, 1 and 2.
                        if (_list_child_Obj.GetComponent<CartObject>() != null)
                        {
                            // Serialize cart

                            _tempSubClassL.Option.Add((int)Math.Round(_list_child_Obj.GetComponent<CartObject>()._moveVelo * 10, 0));
                            _tempSubClassL.Option.Add((int)Math.Round(_list_child_Obj.GetComponent<CartObject>()._waitTime * 10, 0));
                            _tempSubClassL.Option.Add((int)Math.Round(_list_child_Obj.GetComponent<CartObject>()._distance * 10, 0));
                        }
                        if (_list_child_Obj.GetComponent<PatrolCarObject>() != null)
                        {
                            // Serialize PatrolCar
                            _tempSubClassL.Option.Add((int)Math.Round(_list_child_Obj.GetComponent<PatrolCarObject>()._moveVelo * 10, 0));
                            _tempSubClassL.Option.Add((int)Math.Round(_list_child_Obj.GetComponent<PatrolCarObject>()._waitTime * 10, 0));
                            _tempSubClassL.Option.Add((int)Math.Round(_list_child_Obj.GetComponent<PatrolCarObject>()._distance * 10, 0));
                        }


                        _tempgSE_SubClass.Add(_tempSubClassL);
                    }
                }
            }




        // In the clear phase, DestroyImmediate empties each group at once, so the while loops end
        // and the rebuilt children are the only ones left under each group.
        List<string> strings = new List<string>();
        strings.Add("Object");
        strings.Add("Plane");
        strings.Add("Player");
        strings.Add("MissionObject");
        if (_tempObject != null)
        for (int _child_count1 = 0; _child_count1 < strings.Count; _child_count1++)
        {
            Transform _findObj = _tempObject.transform.Find(strings[_child_count1]);

            if (_findObj != null)
            {
                while (_findObj.childCount > 0)
                {
                    DestroyImmediate(_findObj.GetChild(0).gameObject);
                }
            }
        }




        // The rebuild phase handles planes first. The prefab name is the record name up to the
        // first space: "Tree (3)" loads Prefabs/Ingame/Plane/Tree, and the clone keeps the full
        // name "Tree (3)". A missing prefab makes Resources.Load return null and Instantiate
        // throw.
        for (int _object_count1 = 0; _object_count1 < GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlane.Count; _object_count1++)
        {
            GSE_SubClass TempGSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlane[_object_count1];
            string PrefabsPath = "Plane";
            string NameCode1 = TempGSE_SubClass.Name;
            string NameCode2 = TempGSE_SubClass.Name.Split(' ')[0];

            GameObject _tempGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + PrefabsPath + "/" + NameCode2),
                _tempObject.transform.Find(PrefabsPath));
            _tempGameObject.name = NameCode1;
            // Dividing by 10 undoes the recording scale, so a stored 35 places the object at 3.5.
            _tempGameObject.transform.localPosition = new Vector3(TempGSE_SubClass.Transform[0], TempGSE_SubClass.Transform[1],
                TempGSE_SubClass.Transform[2]) / 10;
            _tempGameObject.transform.localEulerAngles = new Vector3(TempGSE_SubClass.Transform[3], TempGSE_SubClass.Transform[4],
                TempGSE_SubClass.Transform[5]) / 10;
            _tempGameObject.transform.localScale = new Vector3(TempGSE_SubClass.Transform[6], TempGSE_SubClass.Transform[7],
                TempGSE_SubClass.Transform[8]) / 10;


            // These assignments happen right after Instantiate, before the component's Start runs,
            // so CartObject builds its tween from the restored values rather than the prefab
            // defaults.
            if (_tempGameObject.GetComponent<CartObject>() != null)
            {
                _tempGameObject.GetComponent<CartObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<CartObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<CartObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
            if (_tempGameObject.GetComponent<PatrolCarObject>() != null)
            {
                _tempGameObject.GetComponent<PatrolCarObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
        }
        // Player records are placed under the Player group, with the same transform and option
        // handling as planes.
        for (int _object_count1 = 0; _object_count1 < GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlayer.Count; _object_count1++)
        {
            GSE_SubClass TempGSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGamePlayer[_object_count1];
            string PrefabsPath = "Player";
            string NameCode1 = TempGSE_SubClass.Name;
            string NameCode2 = TempGSE_SubClass.Name.Split(' ')[0];

            GameObject _tempGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + PrefabsPath + "/" + NameCode2),
                _tempObject.transform.Find(PrefabsPath));
            _tempGameObject.name = NameCode1;
            _tempGameObject.transform.localPosition = new Vector3(TempGSE_SubClass.Transform[0], TempGSE_SubClass.Transform[1],
                TempGSE_SubClass.Transform[2]) / 10;
            _tempGameObject.transform.localEulerAngles = new Vector3(TempGSE_SubClass.Transform[3], TempGSE_SubClass.Transform[4],
                TempGSE_SubClass.Transform[5]) / 10;
            _tempGameObject.transform.localScale = new Vector3(TempGSE_SubClass.Transform[6], TempGSE_SubClass.Transform[7],
                TempGSE_SubClass.Transform[8]) / 10;

            if (_tempGameObject.GetComponent<CartObject>() != null)
            {
                _tempGameObject.GetComponent<CartObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<CartObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<CartObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
            if (_tempGameObject.GetComponent<PatrolCarObject>() != null)
            {
                _tempGameObject.GetComponent<PatrolCarObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
        }

        // Objects are rebuilt after planes and players, so instances are created in that group
        // order.
        for (int _object_count1 = 0; _object_count1 < GSE_SD_TEST_MainClass_tempInstantiate_List.InGameObject.Count; _object_count1++)
        {
            GSE_SubClass TempGSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGameObject[_object_count1];
            string PrefabsPath = "Object";
            string NameCode1 = TempGSE_SubClass.Name;
            string NameCode2 = TempGSE_SubClass.Name.Split(' ')[0];

            GameObject _tempGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + PrefabsPath + "/" + NameCode2),
                _tempObject.transform.Find(PrefabsPath));
            _tempGameObject.name = NameCode1;
            _tempGameObject.transform.localPosition = new Vector3(TempGSE_SubClass.Transform[0], TempGSE_SubClass.Transform[1],
                TempGSE_SubClass.Transform[2]) / 10;
            _tempGameObject.transform.localEulerAngles = new Vector3(TempGSE_SubClass.Transform[3], TempGSE_SubClass.Transform[4],
                TempGSE_SubClass.Transform[5]) / 10;
            _tempGameObject.transform.localScale = new Vector3(TempGSE_SubClass.Transform[6], TempGSE_SubClass.Transform[7],
                TempGSE_SubClass.Transform[8]) / 10;

            if (_tempGameObject.GetComponent<CartObject>() != null)
            {
                _tempGameObject.GetComponent<CartObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<CartObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<CartObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
            if (_tempGameObject.GetComponent<PatrolCarObject>() != null)
            {
                _tempGameObject.GetComponent<PatrolCarObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
        }


        // Mission objects come last, under GameRoot's MissionObject group.
        for (int _object_count1 = 0; _object_count1 < GSE_SD_TEST_MainClass_tempInstantiate_List.InGameMissionObject.Count; _object_count1++)
        {
            GSE_SubClass TempGSE_SubClass = GSE_SD_TEST_MainClass_tempInstantiate_List.InGameMissionObject[_object_count1];
            string PrefabsPath = "MissionObject";
            string NameCode1 = TempGSE_SubClass.Name;
            string NameCode2 = TempGSE_SubClass.Name.Split(' ')[0];

            GameObject _tempGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + PrefabsPath + "/" + NameCode2),
                _tempObject.transform.Find(PrefabsPath));
            _tempGameObject.name = NameCode1;
            _tempGameObject.transform.localPosition = new Vector3(TempGSE_SubClass.Transform[0], TempGSE_SubClass.Transform[1],
                TempGSE_SubClass.Transform[2]) / 10;
            _tempGameObject.transform.localEulerAngles = new Vector3(TempGSE_SubClass.Transform[3], TempGSE_SubClass.Transform[4],
                TempGSE_SubClass.Transform[5]) / 10;
            _tempGameObject.transform.localScale = new Vector3(TempGSE_SubClass.Transform[6], TempGSE_SubClass.Transform[7],
                TempGSE_SubClass.Transform[8]) / 10;

            if (_tempGameObject.GetComponent<CartObject>() != null)
            {
                _tempGameObject.GetComponent<CartObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<CartObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<CartObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }
            if (_tempGameObject.GetComponent<PatrolCarObject>() != null)
            {
                _tempGameObject.GetComponent<PatrolCarObject>()._moveVelo = TempGSE_SubClass.Option[0] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._waitTime = TempGSE_SubClass.Option[1] / 10f;
                _tempGameObject.GetComponent<PatrolCarObject>()._distance = TempGSE_SubClass.Option[2] / 10f;
            }

        }

    }
}
