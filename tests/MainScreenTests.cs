/*
 * Jobs 1, 5 and 16 through the start: the intro leads to the main screen with its stage list, the
 * exit popup opens and closes, "yes" quits through the ads SDK, and a second start reads the saved
 * player back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MainScreenTests
{
	[Fact]
	public void IntroLeadsToMainScreenWithFirstStageOpen()
	{
		using GameRun run = new GameRun();
		string screen = run.Do("wait 5", "screen");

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
	public void FirstStartSavesNewPlayerAndSecondReadsItBackWithSameId()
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
		Assert.True(File.Exists(Path.Combine(dataDir, "Json", "userInfo.json")));
		Assert.True(File.Exists(Path.Combine(dataDir, "Json", "hardwareInfo.json")));

		using GameRun second = new GameRun(dataDir);
		second.Do("wait 5");
		Assert.False(MainManager.Instance.isFirstTime);
		Assert.Equal(uuid, MainManager.Instance.uuid);
		Assert.Equal(1000, MainManager.Instance.GetUserGold());
	}
}
