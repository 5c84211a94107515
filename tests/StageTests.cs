/*
 * Jobs 6, 7 and 8 through the start: a stage played from its button to a won and a lost result, the
 * pause popup, the shield item; then the rules they rest on: the wheel, popups closed without their
 * callbacks, crashes and lives, the shield's end and the mission order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StageTests
{
	// Stage 1 from its button: the camera preview closed, the tutorial played out.
	static readonly string[] Stage1 = { "wait 5", "click ScrollItem0/btnStage1", "wait 6", "click btnClose", "wait 8" };

	static GameView View => UIManager.Instance.GetView<GameView>();

	static bool Shown(string nameOrPath) => GameRun.Find(nameOrPath) != null;

	static string Saved(GameRun run, string file) => File.ReadAllText(Path.Combine(run.DataDir, "Json", file));

	// A stage as its button starts it; stage 4 has no tutorial.
	static GameRun StartStage(int stage)
	{
		GameRun run = new GameRun();
		run.Do("wait 5");
		MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), stage, GameMode.GM_STAGE);
		run.Do("wait 6", "click btnClose", "wait 1");
		return run;
	}

	[Fact]
	public void StageIsWonFromItsButtonThenLostByCrashingWithContinueRetryAndExit()
	{
		using GameRun run = new GameRun();
		GameRun.LeaveUnderUIRoot(GameScene.GetScenePath());
		run.Do("wait 5", "click ScrollItem0/btnStage1", "wait 6");
		Assert.True(Shown("CameraMovePopup"));
		Assert.False(Shown("Leftover"));
		run.Do("click btnClose", "wait 1");
		Assert.True(Shown("TutorialPopup"));
		run.Do("wait 7");
		Assert.False(Shown("TutorialPopup"));
		Assert.True(Shown("imgTutoPointer"));

		// Forward over the coin onto the mark: two stars (two lives kept, no star item), the reward road
		// carries 50 gold under the car: 1000 + 10 (coin) + 50.
		string won = null;
		string phone = GameRun.Printed(() => won = run.Do("hold X", "wait 5", "release X", "wait 3", "screen"));
		Assert.Contains("imgTitle [result_text_clear]", won);
		Assert.Contains("imgStar2", won);
		Assert.DoesNotContain("imgStar3", won);
		Assert.Contains("objGold(Clone)(Clone)", won);
		Assert.Contains("lblGold \"1060\"", won);
		string save = Saved(run, "userInfo.json");
		Assert.Contains("\"gold\":1060", save);
		Assert.Contains("\"stageGoldList\":[1]", save);
		Assert.Contains("\"starList\":[2]", save);
		Assert.Contains("[phone] ACHIEVEMENTS_RECODE 0: 100", phone);
		Assert.Contains("[phone] LEADERBOARD_RECODE 0: 2", phone);

		// Stage 2 has no tutorial; driving forward hits the barrier, then the wall: both lives gone.
		run.Do("click btnNext", "wait 6", "click btnClose", "wait 1");
		Assert.False(Shown("TutorialPopup"));
		string lost = run.Do("hold X", "wait 4", "release X", "screen");
		Assert.Contains("imgTitle [result_text_fail]", lost);
		Assert.Contains("lblMission \"0 / 1\"", lost);
		Assert.Contains("lblContinue \"" + MainManager.Instance.ContinueGold(0) + "\"", lost);

		run.Do("click btnRetry", "wait 6", "click btnClose", "wait 1");
		Assert.False(Shown("GameResultPopup"));
		Assert.True(Shown("imgLifeBg2/imgLife"));
		run.Do("hold X", "wait 4", "release X", "click btnContinue", "wait 1");
		Assert.False(Shown("GameResultPopup"));
		Assert.True(Shown("imgLifeBg2/imgLife"));
		Assert.Equal(1060 - MainManager.Instance.ContinueGold(0), MainManager.Instance.GetUserGold());

		// Back out of the wall, forward into the barrier and the wall again: the next continue costs more.
		lost = run.Do("drag btnGear 0 -96 0 32", "hold X", "wait 1", "release X", "drag btnGear 0 32 0 -96", "hold X", "wait 4", "release X", "screen");
		Assert.Contains("lblContinue \"" + MainManager.Instance.ContinueGold(1) + "\"", lost);

		string main = run.Do("click btnExit", "wait 6", "screen");
		Assert.Contains("lblStar \"2 / 18\"", main);
		Assert.Contains("btnStage1 [stage_clear1]", main);
		Assert.Contains("btnStage2 [stage_unlock]", main);
	}

	[Fact]
	public void EscapePausesWithSavedSwitchesAndLayoutAndConfirmedRetryAndExit()
	{
		using GameRun run = new GameRun();
		run.Do(Stage1);
		run.Do("key Escape", "wait 1");
		Assert.True(Shown("GamePausePopup"));
		Assert.Equal(0f, Time.timeScale);

		run.Do("click btnBgm", "click btnEff", "click Toggle2");
		string hardware = Saved(run, "hardwareInfo.json");
		Assert.Contains("\"controlType\":1", hardware);
		Assert.Contains("\"sound_bgm\":false,\"sound_eff\":false", hardware);

		// Continue: the right-hand layout is applied.
		run.Do("click btnYes", "wait 1");
		Assert.False(Shown("GamePausePopup"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new Vector3(585, 212, 0), GameRun.Find("pnlBtns").transform.localPosition);

		string pause = run.Do("key Escape", "wait 1", "screen");
		Assert.Contains("btnBgm (off)", pause);
		Assert.Contains("Toggle2 (on)", pause);
		run.Do("click btnRetry", "wait 1");
		Assert.True(Shown("MessagePopup"));
		run.Do("click MessagePopup/imgPopup/btnNo", "wait 1");
		Assert.False(Shown("MessagePopup"));
		Assert.True(Shown("GamePausePopup"));

		run.Do("click btnRetry", "wait 1", "click MessagePopup/imgPopup/btnYes", "wait 6");
		Assert.True(Shown("CameraMovePopup"));

		run.Do("click btnClose", "wait 8", "key Escape", "wait 1", "click btnExit", "wait 1");
		Assert.True(Shown("MessagePopup"));
		run.Do("click MessagePopup/imgPopup/btnYes", "wait 6");
		Assert.True(Shown("MainView"));
	}

	[Fact]
	public void ItemButtonShieldsTheCarAndOpensTheShopOnItsItemTabWhenNoneLeft()
	{
		using GameRun run = new GameRun();
		run.Do(Stage1);
		string shielded = run.Do("click btnItem", "wait 0.5", "screen");
		Assert.Contains("lblItem \"2\"", shielded);
		Assert.Contains("lblItemTimer \"9\"", shielded);
		Assert.DoesNotContain("imgItemTimer2", shielded);
		Assert.True(Shown("Shield"));
		Assert.Contains("\"itemList\":[2]", Saved(run, "userInfo.json"));

		// Backing into the block behind the start is a crash the shield takes.
		run.Do("drag btnGear 0 -96 0 32", "hold X", "wait 3", "release X");
		Assert.Equal(0, View.GetCrashCount());
		Assert.False(Shown("GameResultPopup"));

		// The other two stack: three rings; with none left the shop opens on the item tab.
		string stacked = run.Do("click btnItem", "click btnItem", "wait 1", "screen");
		Assert.Contains("lblItem \"0\"", stacked);
		Assert.Contains("imgItemTimer3", stacked);
		string shop = run.Do("click btnItem", "wait 0.5", "screen");
		Assert.Contains("ShopPopup", shop);
		Assert.Contains("Toggle2 (on)", shop);
		Assert.Contains("ItemPanel", shop);
		Assert.DoesNotContain("GoldPanel", shop);
	}

	[Fact]
	public void WheelTurnsTheWayTheFingerGoesAndTheCarFollowsIt()
	{
		using GameRun run = StartStage(4);
		Transform car = GameRun.Find("PlayerCar").transform;
		float yaw = car.eulerAngles.y;
		// From the top of the wheel to its right: a clockwise quarter turn, a negative Z angle.
		run.Do("hold X", "drag btnHand 0 100 100 0");
		Assert.InRange(GameRun.Find("btnHand").transform.localEulerAngles.z, 260f, 280f);
		run.Do("wait 0.5", "release X");
		Assert.InRange((car.eulerAngles.y - yaw + 360) % 360, 0.1f, 90f);
	}

	[Fact]
	public void PreviewAndMessagePopupsCloseWithoutTheirOptionalCallbacks()
	{
		using GameRun run = StartStage(4);
		Dictionary<string, object> Message(MessagePopupType type) => new Dictionary<string, object> { { "type", type } };
		string log = GameRun.Printed(() =>
		{
			UIManager.Instance.Show<CameraMovePopup>();
			run.Do("click btnClose", "wait 0.1");
			UIManager.Instance.Show<CameraMovePopup>();
			run.Do("key Escape");
			UIManager.Instance.Show<MessagePopup>(Message(MessagePopupType.MP_TYPE_OK));
			run.Do("click btnYes2", "wait 0.1");
			UIManager.Instance.Show<MessagePopup>(Message(MessagePopupType.MP_TYPE_OK));
			run.Do("key Escape");
			UIManager.Instance.Show<MessagePopup>(Message(MessagePopupType.MP_TYPE_YESNO));
			run.Do("key Escape");
		});
		Assert.DoesNotContain("Exception", log);
		Assert.False(Shown("CameraMovePopup"));
		Assert.False(Shown("MessagePopup"));
	}

	[Fact]
	public void CrashesCostLivesUntilTheStageIsLostAndALifeItemGivesOneBack()
	{
		using GameRun run = StartStage(4);
		// The map's cart keeps the tenths of its speed and wait.
		CartObject cart = GameRun.Find("Cart").GetComponent<CartObject>();
		Assert.Equal((2.5f, 1.5f, 24f), (cart._moveVelo, cart._waitTime, cart._distance));
		View.AddCrashCount(Vector3.zero);
		Assert.False(Shown("imgLifeBg2/imgLife"));
		Assert.True(Shown("Particle_Crash(Clone)"));
		Assert.Equal(Vector3.zero, GameRun.Find("PlayerCar").GetComponent<Rigidbody>().velocity);

		View.GetItem(ItemObject.ItemType.life, 0);
		Assert.True(Shown("imgLifeBg2/imgLife"));

		View.AddCrashCount(Vector3.zero);
		Assert.False(Shown("GameResultPopup"));
		View.AddCrashCount(Vector3.zero);
		string lost = run.Do("screen");
		Assert.Contains("imgTitle [result_text_fail]", lost);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ShieldBlinksInItsLastSecondsThenEndsAndCrashesCountAgain()
	{
		using GameRun run = StartStage(4);
		run.Do("click btnItem", "wait 9");
		Assert.False(Shown("Shield"));
		Assert.True(Shown("Shield2"));
		View.AddCrashCount(Vector3.zero);
		Assert.Equal(0, View.GetCrashCount());

		run.Do("wait 4");
		Assert.False(Shown("Shield2"));
		Assert.False(Shown("pnlItemTimer"));
		View.AddCrashCount(Vector3.zero);
		Assert.Equal(1, View.GetCrashCount());
	}

	[Fact]
	public void MissionsClearInMapOrderWithTheArrowOnTheActiveSpot()
	{
		string dataDir;
		using (GameRun setup = new GameRun())
		{
			setup.Do("wait 5");
			for (int stage = 1; stage <= 4; stage++)
				MainManager.Instance.ClearStage(stage, 3);
			// 4 x 40 points and a replay's 10: the present score stands at 50 of the 120-point cycle.
			MainManager.Instance.ClearStage(1, 3);
			dataDir = setup.DataDir;
		}
		using GameRun run = new GameRun(dataDir);
		run.Do("wait 5", "click ScrollItem1/btnStage2", "wait 6", "click btnClose", "wait 1");

		// Stage 5 lists the far spot first: the near one stays off, and driving over it clears nothing.
		Assert.False(Shown("ParkingArea (1)"));
		Assert.Equal(0f, GameRun.Find("objDirection").transform.eulerAngles.z, 1);
		run.Do("hold X", "wait 6.6", "release X", "hold Z", "wait 1", "release Z");
		Assert.Contains("lblMission \"1 / 2\"", run.Do("screen"));
		Assert.False(Shown("ParkingArea"));
		Assert.True(Shown("ParkingArea (1)"));
		Assert.Equal(180f, GameRun.Find("objDirection").transform.eulerAngles.z, 1);

		string won = run.Do("drag btnGear 0 -96 0 32", "hold X", "wait 8", "screen");
		Assert.Contains("lblMission \"2 / 2\"", won);
		Assert.Contains("imgTitle [result_text_clear]", won);
		// Two stars, 30 points: the road passes 100 gold at 60 and an item at 80, and the label ends at
		// the gold saved.
		Assert.Equal(80, MainManager.Instance.GetRewardPresentScore());
		int gold = MainManager.Instance.GetUserGold();
		Assert.Contains("lblGold \"" + gold + "\"", won);
		Assert.Contains("\"gold\":" + gold, Saved(run, "userInfo.json"));

		// Stage 3 is cleared, so leaving asks for a review first.
		run.Do("click btnExit", "wait 1");
		Assert.True(Shown("MessagePopup"));
		run.Do("click MessagePopup/imgPopup/btnYes", "wait 6");
		Assert.True(Shown("MainView"));
		Assert.Contains("\"reviewCount\":2", Saved(run, "userInfo.json"));
	}
}
