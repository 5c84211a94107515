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
        GameObject uiRoot = GameObject.Find("UIRoot");
        while (uiRoot.transform.childCount > 0)
        {
            DestroyImmediate(uiRoot.transform.GetChild(0).gameObject);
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

            mainCameraObj.AddComponent<CameraTraking>();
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
        GameObject gameRoot = GameObject.Find("GameRoot");


        GSE_MainClass records = new GSE_MainClass();
        // When GameRoot is missing, the recording loop and the clear phase are skipped and no
        // records are made.
        if (gameRoot != null)

            for (int i = 0; i < gameRoot.transform.childCount; i++)
            {
                List<GSE_SubClass> recordList = null;
                GameObject group = gameRoot.transform.GetChild(i).gameObject;
                // Only children named Plane, Object, Player or MissionObject are recorded; any
                // other group leaves the list null and is skipped.
                if (group.name.CompareTo("Plane") == 0)
                    recordList = records.InGamePlane;

                if (group.name.CompareTo("Object") == 0)
                    recordList = records.InGameObject;

                if (group.name.CompareTo("Player") == 0)
                    recordList = records.InGamePlayer;

                if (group.name.CompareTo("MissionObject") == 0)
                    recordList = records.InGameMissionObject;

                if (recordList != null)
                {
                    for (int j = 0; j < group.transform.childCount; j++)
                    {
                        Transform child = group.transform.GetChild(j);



                        GSE_SubClass record = new GSE_SubClass();
                        record.Name = child.name;

                        // Player entries are renamed PlayerCar whatever their scene name, so the
                        // rebuild always loads Prefabs/Ingame/Player/PlayerCar.
                        if (recordList == records.InGamePlayer)
                        {
                            record.Name = "PlayerCar";
                        }

                        // Values are stored as tenths rounded to ints, which keeps 0.1 precision:
                        // x = 3.46 becomes 34.6, rounds to 35 and is restored as 3.5. Math.Round
                        // rounds a midpoint to even, so an exact 12.5 becomes 12.
                        record.Transform.Add((int)Math.Round(child.transform.localPosition.x * 10, 0)); // local 값으로 기록
                        record.Transform.Add((int)Math.Round(child.transform.localPosition.y * 10, 0));
                        record.Transform.Add((int)Math.Round(child.transform.localPosition.z * 10, 0));

                        // eulerAngles are read in the 0 to 360 range, so a rotation of -10 degrees
                        // is stored as 3500.
                        record.Transform.Add((int)Math.Round(child.transform.localRotation.eulerAngles.x * 10, 0));
                        record.Transform.Add((int)Math.Round(child.transform.localRotation.eulerAngles.y * 10, 0));
                        record.Transform.Add((int)Math.Round(child.transform.localRotation.eulerAngles.z * 10, 0));

                        record.Transform.Add((int)Math.Round(child.transform.localScale.x * 10, 0));
                        record.Transform.Add((int)Math.Round(child.transform.localScale.y * 10, 0));
                        record.Transform.Add((int)Math.Round(child.transform.localScale.z * 10, 0));

                        // Only carts and patrol cars get Option values, always in the order
                        // _moveVelo, _waitTime, _distance, each in tenths; the rebuild reads them
                        // back by index 0, 1 and 2.
                        if (child.GetComponent<CartObject>() != null)
                        {
                            // Serialize cart

                            record.Option.Add((int)Math.Round(child.GetComponent<CartObject>()._moveVelo * 10, 0));
                            record.Option.Add((int)Math.Round(child.GetComponent<CartObject>()._waitTime * 10, 0));
                            record.Option.Add((int)Math.Round(child.GetComponent<CartObject>()._distance * 10, 0));
                        }
                        if (child.GetComponent<PatrolCarObject>() != null)
                        {
                            // Serialize PatrolCar
                            record.Option.Add((int)Math.Round(child.GetComponent<PatrolCarObject>()._moveVelo * 10, 0));
                            record.Option.Add((int)Math.Round(child.GetComponent<PatrolCarObject>()._waitTime * 10, 0));
                            record.Option.Add((int)Math.Round(child.GetComponent<PatrolCarObject>()._distance * 10, 0));
                        }


                        recordList.Add(record);
                    }
                }
            }




        // In the clear phase, DestroyImmediate empties each group at once, so the while loops end
        // and the rebuilt children are the only ones left under each group.
        List<string> categoryList = new List<string>();
        categoryList.Add("Object");
        categoryList.Add("Plane");
        categoryList.Add("Player");
        categoryList.Add("MissionObject");
        if (gameRoot != null)
        for (int i = 0; i < categoryList.Count; i++)
        {
            Transform group = gameRoot.transform.Find(categoryList[i]);

            if (group != null)
            {
                while (group.childCount > 0)
                {
                    DestroyImmediate(group.GetChild(0).gameObject);
                }
            }
        }




        // The rebuild phase handles planes first. The prefab name is the record name up to the
        // first space: "Tree (3)" loads Prefabs/Ingame/Plane/Tree, and the clone keeps the full
        // name "Tree (3)". A missing prefab makes Resources.Load return null and Instantiate
        // throw.
        for (int i = 0; i < records.InGamePlane.Count; i++)
        {
            GSE_SubClass record = records.InGamePlane[i];
            string category = "Plane";
            string objName = record.Name;
            string prefabName = record.Name.Split(' ')[0];

            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + category + "/" + prefabName),
                gameRoot.transform.Find(category));
            obj.name = objName;
            // Dividing by 10 undoes the recording scale, so a stored 35 places the object at 3.5.
            obj.transform.localPosition = new Vector3(record.Transform[0], record.Transform[1],
                record.Transform[2]) / 10;
            obj.transform.localEulerAngles = new Vector3(record.Transform[3], record.Transform[4],
                record.Transform[5]) / 10;
            obj.transform.localScale = new Vector3(record.Transform[6], record.Transform[7],
                record.Transform[8]) / 10;


            // These assignments happen right after Instantiate, before the component's Start runs,
            // so CartObject builds its tween from the restored values rather than the prefab
            // defaults.
            if (obj.GetComponent<CartObject>() != null)
            {
                obj.GetComponent<CartObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<CartObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<CartObject>()._distance = record.Option[2] / 10f;
            }
            if (obj.GetComponent<PatrolCarObject>() != null)
            {
                obj.GetComponent<PatrolCarObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<PatrolCarObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<PatrolCarObject>()._distance = record.Option[2] / 10f;
            }
        }
        // Player records are placed under the Player group, with the same transform and option
        // handling as planes.
        for (int i = 0; i < records.InGamePlayer.Count; i++)
        {
            GSE_SubClass record = records.InGamePlayer[i];
            string category = "Player";
            string objName = record.Name;
            string prefabName = record.Name.Split(' ')[0];

            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + category + "/" + prefabName),
                gameRoot.transform.Find(category));
            obj.name = objName;
            obj.transform.localPosition = new Vector3(record.Transform[0], record.Transform[1],
                record.Transform[2]) / 10;
            obj.transform.localEulerAngles = new Vector3(record.Transform[3], record.Transform[4],
                record.Transform[5]) / 10;
            obj.transform.localScale = new Vector3(record.Transform[6], record.Transform[7],
                record.Transform[8]) / 10;

            if (obj.GetComponent<CartObject>() != null)
            {
                obj.GetComponent<CartObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<CartObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<CartObject>()._distance = record.Option[2] / 10f;
            }
            if (obj.GetComponent<PatrolCarObject>() != null)
            {
                obj.GetComponent<PatrolCarObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<PatrolCarObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<PatrolCarObject>()._distance = record.Option[2] / 10f;
            }
        }

        // Objects are rebuilt after planes and players, so instances are created in that group
        // order.
        for (int i = 0; i < records.InGameObject.Count; i++)
        {
            GSE_SubClass record = records.InGameObject[i];
            string category = "Object";
            string objName = record.Name;
            string prefabName = record.Name.Split(' ')[0];

            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + category + "/" + prefabName),
                gameRoot.transform.Find(category));
            obj.name = objName;
            obj.transform.localPosition = new Vector3(record.Transform[0], record.Transform[1],
                record.Transform[2]) / 10;
            obj.transform.localEulerAngles = new Vector3(record.Transform[3], record.Transform[4],
                record.Transform[5]) / 10;
            obj.transform.localScale = new Vector3(record.Transform[6], record.Transform[7],
                record.Transform[8]) / 10;

            if (obj.GetComponent<CartObject>() != null)
            {
                obj.GetComponent<CartObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<CartObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<CartObject>()._distance = record.Option[2] / 10f;
            }
            if (obj.GetComponent<PatrolCarObject>() != null)
            {
                obj.GetComponent<PatrolCarObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<PatrolCarObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<PatrolCarObject>()._distance = record.Option[2] / 10f;
            }
        }


        // Mission objects come last, under GameRoot's MissionObject group.
        for (int i = 0; i < records.InGameMissionObject.Count; i++)
        {
            GSE_SubClass record = records.InGameMissionObject[i];
            string category = "MissionObject";
            string objName = record.Name;
            string prefabName = record.Name.Split(' ')[0];

            GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + category + "/" + prefabName),
                gameRoot.transform.Find(category));
            obj.name = objName;
            obj.transform.localPosition = new Vector3(record.Transform[0], record.Transform[1],
                record.Transform[2]) / 10;
            obj.transform.localEulerAngles = new Vector3(record.Transform[3], record.Transform[4],
                record.Transform[5]) / 10;
            obj.transform.localScale = new Vector3(record.Transform[6], record.Transform[7],
                record.Transform[8]) / 10;

            if (obj.GetComponent<CartObject>() != null)
            {
                obj.GetComponent<CartObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<CartObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<CartObject>()._distance = record.Option[2] / 10f;
            }
            if (obj.GetComponent<PatrolCarObject>() != null)
            {
                obj.GetComponent<PatrolCarObject>()._moveVelo = record.Option[0] / 10f;
                obj.GetComponent<PatrolCarObject>()._waitTime = record.Option[1] / 10f;
                obj.GetComponent<PatrolCarObject>()._distance = record.Option[2] / 10f;
            }

        }

    }
}
