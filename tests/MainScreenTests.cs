/*
 * Jobs 1, 5 and 16 through the start: the intro leads to the main screen with its stage list, the
 * exit popup opens and closes, "yes" quits through the ads SDK; a start where the player did nothing
 * keeps only the id, and the start after a purchase reads the saved player back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainScreenTests
{
	[Fact]
	public void IntroLeadsToMainScreenWithFirstStageOpen()
	{
		using GameRun run = new GameRun();
		GameRun.LeaveUnderUIRoot(MainScene.GetScenePath());
		string screen = run.Do("wait 5", "screen");

		Assert.DoesNotContain("Leftover", screen);
		Assert.Contains("lblStar \"0 / 18\"", screen);
		Assert.Contains("btnStage1 [stage_unlock]", screen);
		Assert.Contains("btnStage2 [stage_lock] (disabled)", screen);
		Assert.DoesNotContain("IntroView", screen);
	}

	[Fact]
	public void EscapeOpensExitPopupWhoseNoClosesAndYesQuits()
	{
		using GameRun run = new GameRun();
		Assert.Contains("ExitGamePopup", run.Do("wait 5", "key Escape", "wait 1", "screen"));
		Assert.DoesNotContain("ExitGamePopup", run.Do("click btnNo", "wait 1", "screen"));

		run.Do("click btnExit", "wait 1", "click btnYes", "wait 1");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void FirstStartKeepsOnlyIdUntilPlayerSavesThenNextStartReadsItBack()
	{
		string dataDir;
		string uuid;
		using (GameRun first = new GameRun())
		{
			first.Do("wait 5");
			dataDir = first.DataDir;
			uuid = MainManager.Instance.uuid;
			Assert.True(MainManager.Instance.isFirstTime);
		}
		Assert.Equal(new[] { "uuid" }, Directory.GetFiles(Path.Combine(dataDir, "Json")).Select(Path.GetFileName));

		using (GameRun second = new GameRun(dataDir))
		{
			second.Do("wait 5");
			Assert.True(MainManager.Instance.isFirstTime);
			Assert.Equal(uuid, MainManager.Instance.uuid);
			second.BuyItem();
		}

		using GameRun third = new GameRun(dataDir);
		third.Do("wait 5");
		Assert.False(MainManager.Instance.isFirstTime);
		Assert.Equal(uuid, MainManager.Instance.uuid);
		Assert.Equal(800, MainManager.Instance.GetUserGold());
	}
}
