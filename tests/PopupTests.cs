/*
 * Jobs 11-14, 18 and 19: the popups the main screen keeps hidden, opened as their callers open them
 * (UIManager.Show) and driven with the start's commands; the controls inside the GDPR popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
	/// <summary>
	/// Reads the saved player file from disk, so the asserts check what was written and not only
	/// what is held in memory.
	/// </summary>
	static string UserFile(GameRun run) => File.ReadAllText(Path.Combine(run.DataDir, "Json", "userInfo.json"));

	/// <summary>
	/// The third child of a garage toggle is the car picture. Its material is GrayScale while the
	/// car is not owned and null once it is bought.
	/// </summary>
	static Image CarImage(string toggle) => GameRun.Find(toggle).transform.GetChild(2).GetComponent<Image>();

	[Fact]
	public void GarageBuysCarWithGoldAndUsesIt()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		UIManager.Instance.Show<GaragePopup>();
		// Toggle02's car costs 500, so buying it takes the start's 1000 gold down to the 500 shown
		// next.
		Assert.Contains("lblBuy \"500\"", run.Do("click Toggle02", "wait 1", "screen"));
		Assert.Equal("GrayScale", CarImage("Toggle02").material.name);

		string screen = run.Do("click btnBuy", "click btnUse", "wait 1", "screen");
		Assert.Contains("lblGold \"500\"", screen);
		Assert.Contains("imgInUse", screen);
		Assert.Contains("Car02(Clone)", screen);
		// Toggle02 is saved as carIndex 1, so toggle numbers run one above the car indexes;
		// Toggle16 is car 15 below.
		Assert.Contains("\"carIndex\":1", UserFile(run));
		Assert.Null(CarImage("Toggle02").material);

		// Choosing the first car again offers btnUse for it and shows Car01's model.
		screen = run.Do("click Toggle01", "wait 1", "screen");
		Assert.Contains("btnUse", screen);
		Assert.Contains("Car01(Clone)", screen);
	}

	[Fact]
	public void GarageGoesToShopWhenGoldIsShort()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		UIManager.Instance.Show<GaragePopup>();
		// Toggle16's car costs more than 1000 gold. btnBuy closes the garage and opens the shop's
		// gold panel, and both the gold and ownership stay unchanged.
		string screen = run.Do("click Toggle16", "click btnBuy", "wait 1", "screen");

		Assert.DoesNotContain("GaragePopup", screen);
		Assert.Contains("GoldPanel", screen);
		Assert.Equal(1000, MainManager.Instance.GetUserGold());
		Assert.False(MainManager.Instance.GetHaveACar(15));
		Assert.DoesNotContain("ShopPopup", run.Do("click btnClose", "wait 1", "screen"));
	}

	[Fact]
	public void ShopSellsItemForGoldAndShowsGoldTabWhenShort()
	{
		using GameRun run = new GameRun(null, "DEVICE_LANGUAGE=1");
		run.Do("wait 5");
		UIManager.Instance.Show<ShopPopup>(new Dictionary<string, object> { { "isGold", true } });
		// Toggle2 opens the item tab. Item 1 costs 200 (1000 to 800) and brings the owned count to
		// 4, saved as itemList [4].
		string screen = run.Do("click Toggle2", "click btnItem1", "wait 1", "screen");
		Assert.Contains("lblGold \"800\"", screen);
		Assert.Contains("lblItemCount \"Owned : 4\"", screen);
		Assert.Contains("\"itemList\":[4]", UserFile(run));

		// Spending 700 leaves 100, below the item's 200 price. The next buy switches to the gold
		// tab (Toggle1 on, gold packages shown) and takes no gold.
		MainManager.Instance.AddGold(-700);
		screen = run.Do("click btnItem1", "wait 1", "screen");
		Assert.Contains("Toggle1 (on)", screen);
		Assert.Contains("btnGold6", screen);
		Assert.Equal(100, MainManager.Instance.GetUserGold());
	}

	[Fact]
	public void OptionsSaveSoundShowVersionIdLicenceAndOpenLinks()
	{
		using GameRun run = new GameRun(null, "DEVICE_LANGUAGE=1");
		run.Do("wait 5");
		UIManager.Instance.Show<GameOptionPopup>();
		// Each sound button turns itself off and saves both flags to hardwareInfo.json. lblReward
		// shows the player's uuid.
		string screen = run.Do("wait 1", "click btnBgm", "click btnEff", "screen");
		Assert.Contains("btnBgm (off)", screen);
		Assert.Contains($"lblVersion \"{Application.version}\"", screen);
		Assert.Contains($"lblReward \"{MainManager.Instance.uuid}\"", screen);
		Assert.Contains("lblSoundLic \"The sound effects and music", screen);
		Assert.Contains("\"sound_bgm\":false,\"sound_eff\":false", File.ReadAllText(Path.Combine(run.DataDir, "Json", "hardwareInfo.json")));

		// Each link button prints one phone request. btnReview names the store page by
		// packageName.
		string phone = GameRun.Printed(() => run.Do("click btnFacebook", "click btnShare", "click btnHelp", "click btnReview", "click btnReward"));
		Assert.Contains("[phone] FACEBOOK_LINK", phone);
		Assert.Contains("[phone] SHARE_LINK", phone);
		Assert.Contains("[phone] HELP", phone);
		Assert.Contains("[phone] store page: " + MainManager.Instance.packageName, phone);
		Assert.Contains("[phone] REWARD", phone);
		Assert.DoesNotContain("GameOptionPopup", run.Do("key Escape", "wait 1", "screen"));
	}

	[Fact]
	public void DailyPopupClosesOnConfirmOrBack()
	{
		using GameRun run = new GameRun();
		run.Do("wait 5");
		UIManager.Instance.Show<EveryDayPopup>();
		// The daily popup closes both through btnYes2 and through Escape.
		Assert.DoesNotContain("EveryDayPopup", run.Do("click btnYes2", "wait 1", "screen"));

		UIManager.Instance.Show<EveryDayPopup>();
		Assert.Contains("EveryDayPopup", run.Do("wait 1", "screen"));
		Assert.DoesNotContain("EveryDayPopup", run.Do("key Escape", "wait 1", "screen"));
	}

	[Fact]
	public void ControlsPressScaleSoundClickAndScrollText()
	{
		using GameRun run = new GameRun();
		// The manager taken during the intro is still the instance after it and sits under
		// _Managers.
		run.Do("wait 1");
		MainManager main = MainManager.Instance;
		run.Do("wait 4");
		Assert.Same(main, MainManager.Instance);
		Assert.Same(main, GameRun.Find("_Managers/MainManager").GetComponent<MainManager>());
		// Showing, hiding and showing again loads the popup prefab once, because the second Show
		// reuses the hidden popup.
		string log = GameRun.Printed(() =>
		{
			UIManager.Instance.Show<GdprPopup>();
			UIManager.Instance.Hide("GdprPopup");
			UIManager.Instance.Show<GdprPopup>();
			run.Do("wait 1");
		});
		Assert.Single(log.Split('\n'), line => line.Contains("AddResource name:Prefabs/UI/GdprPopup"));

		GameObject next = GameRun.Find("btnNext");
		// Holding btnNext shrinks it to 0.9 within 0.05 s. Release and click bring it back to 1,
		// spawn Sn5 and turn to the second page.
		Engine.PointerDown(next, Vector2.zero);
		Engine.Frame(0.05f);
		Assert.Equal(0.9f, next.transform.localScale.x, 3);
		Engine.PointerUp(next, Vector2.zero);
		Engine.Click(next);
		Assert.NotNull(GameRun.Find("Sn5(Clone)"));
		string screen = run.Do("wait 1", "screen");
		Assert.Equal(1f, next.transform.localScale.x, 3);
		Assert.Contains("secondPage", screen);
		Assert.Contains("lblText1 \"What we collect", screen);

		// Three 84-high paragraphs: past 84 + 84 + 50 the window moves one on and the position drops
		// by the paragraph that left the top; below 84 - 50 it moves back and rises by it again.
		RectTransform content = GameRun.Find("content").GetComponent<RectTransform>();
		// Worked numbers: 220 is past 84 + 84 + 50 = 218, so the window moves on and 220 - 84 =
		// 136. Then 30 is below 84 - 50 = 34, so it moves back and 30 + 84 = 114.
		content.anchoredPosition = new Vector2(0, 220);
		Engine.Frame();
		Assert.Equal(136f, content.anchoredPosition.y, 1);
		Assert.Contains("lblText1 \"Why we collect", run.Do("wait 1", "screen"));
		content.anchoredPosition = new Vector2(0, 30);
		Engine.Frame();
		Assert.Equal(114f, content.anchoredPosition.y, 1);

		// A 400-unit drag up scrolls far enough for the third label to show "Your choice".
		screen = run.Do("drag content 0 0 0 400", "wait 1", "screen");
		Assert.Contains("lblText3 \"Your choice", screen);
	}
}
