/*
 * Jobs 9, 10 and 20: the challenge reached by its caller, the multiplayer match and ghost race from
 * the device's notice, and the level rebuild of GameController on a placed GameRoot; then the rules
 * they rest on: a controller without GameRoot, the ghost's end states, the decoration around ground
 * tiles, challenge gold.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModeTests
{
	static string Label(string name) => GameRun.Find(name).GetComponent<Text>().text;

	static int R(float v) => (int)System.Math.Round(v);

	static string Place(Transform t) => $"{R(t.position.x)},{R(t.position.z)}";

	[Fact]
	public void ChallengePlacesParkedCarsAndEachParkingResetsCarUntilTimeIsUp()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		int gold = MainManager.Instance.GetUserGold();
		SceneLoader.Instance.SceneLoad(GameScene.GetScenePath(), 0, GameMode.GM_CHALLENGE);
		run.Do("wait 3", "click btnClose", "wait 1");

		// Four of challenge.json's 14 spots now hold parked cars.
		Transform spots = GameRun.Find("MissionObject").transform;
		var parked = GameRun.Find("Object").transform.Cast<Transform>().Where(t => t.name.StartsWith("ParkedCar")).Select(Place).ToList();
		var free = spots.Cast<Transform>().Select(Place).ToList();
		Assert.Equal(4, parked.Count);
		Assert.Equal(10, free.Count);
		Assert.All(parked, p => Assert.Matches(@"^(6|14|22|30|38|46|54),(15|45)$", p));
		Assert.Empty(parked.Intersect(free));

		// Which spots stay free is random: the car is put just before the first one and drives in.
		Transform car = GameRun.Find("PlayerCar").transform;
		Vector3 start = car.position;
		Transform spot = spots.GetChild(0);
		car.position = spot.position - new Vector3(0, 0, 6);
		run.Do("hold X", "wait 2", "release X", "hold Z", "wait 2", "release Z");

		Assert.Equal("1", Label("lblMission"));
		Assert.Equal(9, spots.childCount);
		Assert.Equal(start.x, car.position.x, 2);
		Assert.True(car.position.z < spot.position.z - 5);
		Transform copy = GameRun.Find("Object").transform.Find("Car01(Clone)");
		Assert.Equal(spot.position.x, copy.position.x, 2);
		Assert.InRange(copy.position.z, spot.position.z - 3, spot.position.z);
		// The time limit: 90 s of the timer from the end of the camera preview, about 5 s ago.
		Assert.Equal("85", Label("lblTimer"));
		Assert.DoesNotContain("GameResultPopup", run.Do("wait 84", "screen"));
		string screen = run.Do("wait 10", "screen");
		Assert.Contains("lblChallenge \"1\"", screen);
		Assert.Equal(gold + 10, MainManager.Instance.GetUserGold());
		bool firstTime = false;
		Assert.Equal(1, FileManager.Instance.ReadUserInfo(ref firstTime).score[(int)Consts.GAMEMODE.CHALLENGE]);
	}

	[Fact]
	public void MultiNoticeFindsMadeUpOpponentCountsDownAndRacesRecordedGhost()
	{
		// The multi button's request: the device answers with its searching notice only.
		using GameRun run = new GameRun(null, "DEVICE_NATION=KR");
		run.Do("wait 5");
		AdaptManager.Instance.SendMultiplay();
		string screen = run.Do("wait 1", "screen");
		Assert.Contains("imgFlag1 [kr]", screen);
		Assert.Contains("lblName1 \"ME\"", screen);
		Assert.Contains("lblName2 \"Searching...\"", screen);

		screen = run.Do("wait 10", "screen");
		Assert.Matches("lblName2 \"(Driver|Parker|Racer|Wheel|Speedy)[0-9]+\"", screen);
		string opponent = screen.Split('\n').First(l => l.Contains("lblName2")).Trim();

		screen = run.Do("wait 4", "screen");
		Assert.Contains("MultiStartPopup", screen);
		int gold = MainManager.Instance.GetUserGold();
		// The ghost's record is one of three picked at random: an idle player wins only when it crashes out.
		Consts.RecordCar record = GameRun.Find("Ghost(Clone)").GetComponent<GhostObject>().GetRecordCar();
		bool win = record.gameOverFrame != -1;

		screen = run.Do("wait 40", "screen");
		Assert.Contains("imgResult1 [result_text_multi_" + (win ? "win" : "lose") + "]", screen);
		Assert.Contains("imgResult2 [result_text_multi_" + (win ? "lose" : "win") + "]", screen);
		Assert.Contains("lblName1 \"ME\"", screen);
		Assert.Contains(opponent, screen);
		Assert.Equal(win, screen.Contains("lblReward1 \"100\""));
		Assert.Equal(gold + (win ? 100 : 0), MainManager.Instance.GetUserGold());
	}

	[Fact]
	public void GameControllerRebuildsPlacedLevelFromPrefabsAndStartsStageView()
	{
		using GameRun run = new GameRun();
		// A level-editing scene opened by itself: an empty UI root and the placed objects.
		Engine.Reset();
		GameObject uiRoot = new GameObject("UIRoot");
		uiRoot.transform.position = new Vector3(640, 360, 0);
		new GameObject("Leftover").transform.SetParent(uiRoot.transform, false);
		GameObject root = new GameObject("GameRoot");
		root.SetActive(false);
		GameObject Put(string group, string prefab, string name, Vector3 pos, float yaw = 0)
		{
			Transform parent = root.transform.Find(group) ?? new GameObject(group).transform;
			parent.SetParent(root.transform, false);
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + group + "/" + prefab), parent);
			go.name = name;
			go.transform.localPosition = pos;
			go.transform.localEulerAngles = new Vector3(0, yaw, 0);
			return go;
		}
		GameObject ground = Put("Plane", "Ground", "Ground", Vector3.zero);
		Put("Plane", "Ground", "Ground (1)", new Vector3(0, 0, 30));
		Put("Player", "PlayerCar", "PlayerCar (2)", new Vector3(0.04f, 0, -8.26f));
		CartObject cart = Put("Object", "Cart", "Cart (1)", new Vector3(-12, 0, 30), 90).GetComponent<CartObject>();
		cart._moveVelo = 2.5f;
		cart._waitTime = 1.5f;
		cart._distance = 24;
		Put("MissionObject", "ParkingArea", "ParkingArea", new Vector3(0, 0, 36));
		root.AddComponent<GameController>();
		root.SetActive(true);

		string screen = run.Do("wait 1", "screen");
		Assert.True(ground == null);
		Assert.Equal(new[] { "Ground", "Ground (1)" }, root.transform.Find("Plane").Cast<Transform>().Select(t => t.name));
		Transform player = root.transform.Find("Player").GetChild(0);
		Assert.Equal("PlayerCar", player.name);
		Assert.Equal(new Vector3(0, 0, -8.3f), player.localPosition);
		Assert.NotNull(player.GetComponent<PlayerController>());
		CartObject rebuilt = root.transform.Find("Object/Cart (1)").GetComponent<CartObject>();
		Assert.NotSame(cart, rebuilt);
		Assert.Equal((2.5f, 1.5f, 24f), (rebuilt._moveVelo, rebuilt._waitTime, rebuilt._distance));
		Assert.Equal(90, R(rebuilt.transform.localEulerAngles.y));
		Assert.NotNull(root.transform.Find("MissionObject/ParkingArea/Cross"));
		Assert.NotNull(GameRun.Find("UICamera").GetComponent<Camera>());
		Assert.NotNull(GameRun.Find("MainCamera").GetComponent<CameraTraking>());
		Assert.DoesNotContain("Leftover", screen);
		Assert.Contains("GameView", screen);
		Assert.Contains("CameraMovePopup", screen);
	}

	[Fact]
	public void GameControllerWithoutGameRootKeepsPlacedObjectsAndStartsStageView()
	{
		using GameRun run = new GameRun();
		Engine.Reset();
		new GameObject("UIRoot").transform.position = new Vector3(640, 360, 0);
		GameObject level = new GameObject("Level");
		level.SetActive(false);
		Transform Group(string name) { Transform t = new GameObject(name).transform; t.SetParent(level.transform, false); return t; }
		GameObject car = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/Player/PlayerCar"), Group("Player"));
		Object.Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/MissionObject/ParkingArea"), Group("MissionObject"));
		level.AddComponent<GameController>();
		level.SetActive(true);

		string screen = run.Do("wait 1", "screen");
		Assert.True(car != null);
		Assert.NotNull(GameRun.Find("UICamera"));
		Assert.Contains("GameView", screen);
	}

	[Fact]
	public void GhostMovesAlongRecordWaitsPastItAndEndsParkedOrCrashed()
	{
		using GameRun run = new GameRun();
		run.Do("wait 0.1");
		GameObject group = new GameObject("Player");
		group.transform.position = new Vector3(10, 0, 0);
		GhostObject ghost = Object.Instantiate(Resources.Load<GameObject>("Prefabs/InGame/Player/Ghost"), group.transform).GetComponent<GhostObject>();
		Consts.RecordCar record = new Consts.RecordCar();
		record.SetData(new List<Vector3> { new Vector3(10, 0, 0), new Vector3(12, 0, 4) }, new List<Vector3> { Vector3.zero, new Vector3(0, 90, 0) });
		record.gameClearFrame = 4;
		ghost.SetRecordCar(record);

		Assert.Equal(0, ghost.SetAnimation(1, 0.25f));
		run.Do("wait 0.5");
		Assert.Equal(new Vector3(12, 0, 4), ghost.transform.position);
		Assert.Equal(90, R(ghost.transform.eulerAngles.y));
		Assert.Equal(1, ghost.SetAnimation(2, 0.25f));
		Assert.Equal(2, ghost.SetAnimation(4, 0.25f));
		record.gameClearFrame = -1;
		record.gameOverFrame = 3;
		Assert.Equal(1, ghost.SetAnimation(2, 0.25f));
		Assert.Equal(3, ghost.SetAnimation(3, 0.25f));
	}

	static List<string> LoadDeco(GameRun run, GameMode mode, int map)
	{
		SceneLoader.Instance.SceneLoad(GameScene.GetScenePath(), map, mode);
		run.Do("wait 3");
		return GameRun.Find("Deco").transform.Cast<Transform>()
			.Select(t => t.name.Replace("(Clone)", "") + "@" + Place(t) + "/" + R(t.eulerAngles.y) % 360).ToList();
	}

	[Fact]
	public void DecorationFillsGridAroundGroundTilesByTheirRoadSides()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		// M02, a U of seven tiles opening to +Z: the notch has tiles on three sides, and the mouth has two
		// tiles and the notch's block.
		List<string> u = LoadDeco(run, GameMode.GM_MULTI, 2);
		Assert.Equal(18, u.Count);
		Assert.Contains("deco_3@30,-30/0", u);
		Assert.Contains("deco_3@30,0/0", u);
		// One tile beside: its side sets the turn; one tile at a corner likewise; two at corners: the filler.
		Assert.Contains("deco_1@0,30/0", u);
		Assert.Contains("deco_1@90,0/90", u);
		Assert.Contains("deco_1@30,-90/180", u);
		Assert.Contains("deco_1@-30,-30/270", u);
		Assert.Contains("deco_side1@90,30/0", u);
		Assert.Contains("deco_side1@90,-90/90", u);
		Assert.Contains("deco_side1@-30,-90/180", u);
		Assert.Contains("deco_side1@-30,30/270", u);
		Assert.Contains("deco_side2@30,30/0", u);

		// Stage 3, an L of three tiles: the inner corner has roads on two sides.
		List<string> l = LoadDeco(run, GameMode.GM_STAGE, 3);
		Assert.Equal(12, l.Count);
		Assert.Contains("deco_2@30,0/0", l);
	}

	[Fact]
	public void ChallengeGoldAddsTenForFirstMissionTwentyForSecondAndSoOn()
	{
		using GameRun run = new GameRun();
		int gold = MainManager.Instance.GetUserGold();
		MainManager.Instance.ClearChallenge(0);
		Assert.Equal(gold, MainManager.Instance.GetUserGold());
		MainManager.Instance.ClearChallenge(1);
		Assert.Equal(gold + 10, MainManager.Instance.GetUserGold());
		MainManager.Instance.ClearChallenge(4);
		Assert.Equal(gold + 10 + 100, MainManager.Instance.GetUserGold());
	}
}
