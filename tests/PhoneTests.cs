/*
 * Jobs 12, 14 and 15 through the phone's Java side: the device's messages to AdaptManager
 * (sent as the phone sends them) and what the game asks of the phone (the [phone] lines it prints).
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PhoneTests
{
	/// <summary>
	/// Each use appends a suffix to this prefix, so Recv + "Int 2|0" sends AdaptReceiveInt with
	/// "2|0", and Recv + " 7" sends AdaptReceive with just "7".
	/// </summary>
	const string Recv = "send AdaptManager AdaptReceive";

	/// <summary>
	/// The property reads the singleton on every access, so it always gives the MainManager of the
	/// run that is currently going.
	/// </summary>
	static MainManager Main => MainManager.Instance;

	[Fact]
	public void DeviceInfoLanguageNationAndPricesAreTaken()
	{
		using GameRun run = new GameRun(null, "DEVICE_LANGUAGE=1", "DEVICE_NATION=DE");
		run.Do("wait 5");
		// Before any device message, the values come from the start settings: DEVICE_LANGUAGE=1
		// gives English texts, which is why ITEM_COUNT reads "Owned".
		Assert.Equal("1.0", Main.appVersion);
		Assert.Equal(Consts.LANGUAGE.EN, Main.language);
		Assert.Equal("DE", Main.nation);
		Assert.Equal("Owned", TextManager.Instance.GetText(TextList.ITEM_COUNT));

		// Messages 0 to 4 each change one value in turn: name, version, language, nation and the
		// six prices. Here "Int 2|0" switches the texts to Korean, so ITEM_COUNT now reads "보유
		// 수량".
		run.Do(Recv + "String 0|Parker", Recv + "String 1|2.5", Recv + "Int 2|0", Recv + "String 3|FR",
			Recv + "String 4|p1|p2|p3|p4|p5|p6");
		Assert.Equal("Parker", Main.appName);
		Assert.Equal("2.5", Main.appVersion);
		Assert.Equal("FR", Main.nation);
		Assert.Equal("보유 수량", TextManager.Instance.GetText(TextList.ITEM_COUNT));
		UIManager.Instance.Show<ShopPopup>(new Dictionary<string, object> { { "isGold", true } });
		run.Do("wait 0.1");
		// The sixth price, p6, appears on the label that is btnGold6's first child, so prices
		// match the gold buttons in order.
		Assert.Equal("p6", GameRun.Find("btnGold6").transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void ShopGoldPackageAsksStoreAndOnlyCompletedPurchaseAddsGold()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		int gold = Main.GetUserGold();
		UIManager.Instance.Show<ShopPopup>(new Dictionary<string, object> { { "isGold", true } });
		// Printed captures the phone output for these commands. btnGold2 asks for product 1, one
		// below the button's number, and the store reports it as not completed, so the gold does
		// not change.
		string phone = GameRun.Printed(() => run.Do("wait 0.1", "click btnGold2", "wait 2"));
		Assert.Contains("[phone] store: purchase of product 1 not completed", phone);
		Assert.Equal(gold, Main.GetUserGold());

		// Message 9 with 1 completes product 1 and adds InAppGoldList[1], the entry at the
		// product's own index. The gold label shows the new total at once.
		string screen = run.Do(Recv + "Int 9|1", "screen");
		Assert.Equal(gold + Consts.MetaInfo.InAppGoldList[1], Main.GetUserGold());
		Assert.Contains("lblGold \"" + Main.GetUserGold() + "\"", screen);
	}

	[Fact]
	public void SignInAndOutRefreshGameCenterPopup()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		UIManager.Instance.Show<GameCenterPopup>();
		// The popup opens signed out, so it shows only btnSignIn.
		Assert.Contains("btnSignIn", run.Do("wait 1", "screen"));

		// Signing in sets signIn and prints both record requests. On this fresh run the
		// leaderboard line carries 0: 0.
		string phone = GameRun.Printed(() => run.Do("click btnSignIn", "wait 0.1"));
		Assert.True(Main.signIn);
		Assert.Contains("[phone] ACHIEVEMENTS_RECODE", phone);
		Assert.Contains("[phone] LEADERBOARD_RECODE 0: 0", phone);
		// The open popup swaps btnSignIn for btnSignOut without being reopened.
		string screen = run.Do("screen");
		Assert.Contains("btnSignOut", screen);
		Assert.DoesNotContain("btnSignIn", screen);

		// The achievement and leaderboard buttons each print one VIEW request. Signing out clears
		// signIn and brings btnSignIn back.
		phone = GameRun.Printed(() => run.Do("click btnAchieve", "click btnLeader", "click btnSignOut", "wait 0.1"));
		Assert.Contains("[phone] ACHIEVEMENTS_VIEW", phone);
		Assert.Contains("[phone] LEADERBOARD_VIEW", phone);
		Assert.False(Main.signIn);
		Assert.Contains("btnSignIn", run.Do("screen"));
	}

	[Fact]
	public void AdsReadyAndRewardedAdAddGold()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		Assert.True(Main.GetReadyVideoAds());
		int gold = Main.GetUserGold();

		// Showing the ad pays adsVideoGold once a frame has passed and clears the ready flag. The
		// flag is ready again after SetVideoAds(true, 0) followed by message 7.
		Assert.True(Main.ShowVideoAds());
		run.Do("wait 0.1");
		Assert.Equal(gold + Consts.MetaInfo.adsVideoGold, Main.GetUserGold());
		Assert.False(Main.GetReadyVideoAds());

		Main.SetVideoAds(true, 0);
		run.Do(Recv + " 7");
		Assert.True(Main.GetReadyVideoAds());
	}

	[Fact]
	public void CloudSaveIsRestoredOnlyWhenNewer()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		// Message 10 carries a saved player as JSON. It is applied only when its saveCount is
		// above the local one. With an equal count, the gold stays the same; with count + 1, gold
		// becomes 4321 and starList [3] gives "3 / 18" stars and unlocks stage 2.
		int count = Main.GetUserInfo().saveCount;
		int gold = Main.GetUserGold();

		run.Do(Recv + "String 10|{\"saveCount\":" + count + ",\"gold\":5,\"starList\":[3,3]}");
		Assert.Equal(gold, Main.GetUserGold());

		string screen = run.Do(Recv + "String 10|{\"saveCount\":" + (count + 1) + ",\"gold\":4321,\"starList\":[3]}", "screen");
		Assert.Equal(4321, Main.GetUserGold());
		Assert.Contains("lblStar \"3 / 18\"", screen);
		Assert.Contains("btnStage2 [stage_unlock]", screen);
		// Spaces are removed so the check holds whatever spacing the file is written with.
		Assert.Contains("\"gold\":4321", File.ReadAllText(Path.Combine(run.DataDir, "Json", "userInfo.json")).Replace(" ", ""));
	}

	[Fact]
	public void RewardGiftShowsRewardPopupAndItsFailureAMessage()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		int gold = Main.GetUserGold();
		// Message 11 with 500 adds 500 gold and shows RewardPopup with that amount. btnYes2 closes
		// it. Message 11 with 0 shows the REWARD_FAIL2 message and adds nothing.
		string screen = run.Do(Recv + "Int 11|500", "screen");
		Assert.Equal(gold + 500, Main.GetUserGold());
		Assert.Contains("RewardPopup", screen);
		Assert.Contains("lblGold \"500\"", screen);
		Assert.DoesNotContain("RewardPopup", run.Do("click btnYes2", "wait 0.1", "screen"));

		screen = run.Do(Recv + "Int 11|0", "screen");
		Assert.Contains("MessagePopup", screen);
		Assert.Contains(TextManager.Instance.GetText(TextList.REWARD_FAIL2), screen);
		Assert.Equal(gold + 500, Main.GetUserGold());
	}

	[Fact]
	public void DeviceSoundSwitchTurnsMusicOffAndOn()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
		// Message 20 sets the music AudioSource's volume: 0 turns it off, 1 turns it back on.
		run.Do(Recv + "Int 20|0");
		Assert.Equal(0f, music.volume);
		run.Do(Recv + "Int 20|1");
		Assert.Equal(1f, music.volume);
	}

	[Fact]
	public void DeviceMatchEventsLeadToRealRaceThenRematchAndOpponentLeaving()
	{
		using GameRun run = new GameRun();
		// Message 12 fills slot 1 with this player's flag and name (gb, Ann). After 13, an
		// 11-second wait and 14, the match popup is still searching.
		run.Do("wait 5", Recv + "String 12|gb|Ann", Recv + " 13", "wait 11", Recv + " 14");
		string screen = run.Do("screen");
		Assert.Contains("imgFlag1 [gb]", screen);
		Assert.Contains("lblName1 \"Ann\"", screen);
		Assert.Contains("Searching...", screen);

		// Message 15 fields are flag1|name1|flag2|name2|missions. Bob from us fills slot 2, and
		// the last field, 2, becomes the "0 / 2" mission goal.
		screen = run.Do(Recv + "String 15|gb|Ann|us|Bob|2", "screen");
		Assert.Contains("lblName2 \"Bob\"", screen);
		Assert.Contains("imgFlag2 [us]", screen);
		screen = run.Do("wait 4", "screen");
		Assert.Contains("MultiStartPopup", screen);
		Assert.Contains("lblMission \"0 / 2\"", screen);

		// Message 16 hands over the opponent's recorded car. The position sent as (10, 0, 20)
		// reads back as (1, 0, 2), a tenth of it, while gameClearFrame 7 stays as sent.
		run.Do(Recv + "String 16|{\"length\":0,\"gameClearFrame\":7,\"listPosition\":[{\"x\":10,\"y\":0,\"z\":20}],\"listEulerAngles\":[{\"x\":0,\"y\":900,\"z\":0}]}");
		Consts.RecordCar ghost = GameRun.Find("Ghost(Clone)").GetComponent<GhostObject>().GetRecordCar();
		Assert.Equal(7, ghost.gameClearFrame);
		Assert.Equal(new Vector3(1, 0, 2), ghost.listPosition[0]);

		int gold = Main.GetUserGold();
		// Messages 17 and 19 together print the rematch and left-room toasts and set
		// multiEnemyDisconnect. The race then ends as a win: multiReward is paid and btnRetry is
		// disabled.
		string phone = GameRun.Printed(() => screen = run.Do(Recv + " 17", Recv + " 19", "wait 0.1", "screen"));
		Assert.True(Main.multiEnemyDisconnect);
		Assert.Contains("[phone] toast: " + TextManager.Instance.GetText(TextList.MULTI_REMATCH), phone);
		Assert.Contains("[phone] toast: " + TextManager.Instance.GetText(TextList.MULTI_LEFTROOM), phone);
		Assert.Contains("imgResult1 [result_text_multi_win]", screen);
		Assert.Contains("btnRetry (disabled)", screen);
		Assert.Equal(gold + Consts.MetaInfo.multiReward, Main.GetUserGold());
	}

	[Fact]
	public void DisconnectClosesSearchAndLosesRaceStartedFromMainScreen()
	{
		using GameRun run = new GameRun();
		// Message 18 during the search closes MultiMatchPopup. Message 15 with 1 mission then
		// starts a race from the main screen.
		run.Do("wait 5", Recv + "String 12|kr|ME", Recv + " 18");
		Assert.DoesNotContain("MultiMatchPopup", run.Do("wait 0.1", "screen"));

		string screen = run.Do(Recv + "String 15|kr|ME|us|Bob|1", "wait 3", "screen");
		Assert.Contains("MultiStartPopup", screen);
		Assert.Contains("lblMission \"0 / 1\"", screen);
		Assert.True(Main.multiPlaying);

		int gold = Main.GetUserGold();
		// The same message 18 during the race prints MULTI_CONNECTLOST and ends the race as a
		// loss. No gold is paid and multiPlaying is cleared.
		string phone = GameRun.Printed(() => screen = run.Do(Recv + " 18", "wait 0.1", "screen"));
		Assert.Contains("[phone] toast: " + TextManager.Instance.GetText(TextList.MULTI_CONNECTLOST), phone);
		Assert.Contains("imgResult1 [result_text_multi_lose]", screen);
		Assert.Equal(gold, Main.GetUserGold());
		Assert.False(Main.multiPlaying);
	}
}
