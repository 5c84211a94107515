/*
 * Jobs 1, 2 and 17 through the start: a Korean device leads from the intro to the terms consent,
 * both ticks save the consent and go on (the next start reads it back and goes straight on), Escape
 * quits while a tick is missing; texts follow the device's language, also when it changes.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ConsentTests
{
	[Fact]
	public void KoreanAnswerDuringIntroLeadsToConsent()
	{
		using GameRun run = new GameRun();
		string screen = run.Do("wait 1", "send AdaptManager AdaptReceiveInt 2|0", "wait 4", "screen");

		Assert.Contains("btnAgreeUse", screen);
		Assert.Contains("btnAgreeInfo", screen);
		Assert.DoesNotContain("MainView", screen);
	}

	[Fact]
	public void BothTicksSaveConsentAndNextStartGoesStraightOn()
	{
		string dataDir;
		using (GameRun first = new GameRun(null, "DEVICE_LANGUAGE=0"))
		{
			dataDir = first.DataDir;
			Assert.Contains("btnAgreeInfo", first.Do("wait 5", "click btnAgreeUse", "click btnAgreeInfo", "wait 1", "screen"));
			Assert.Contains("lblStar", first.Do("wait 2", "screen"));
		}
		Assert.Contains("\"isAgreeKr\":true", File.ReadAllText(Path.Combine(dataDir, "Json", "hardwareInfo.json")));

		using GameRun second = new GameRun(dataDir, "DEVICE_LANGUAGE=0");
		Assert.Contains("lblStar", second.Do("wait 5", "screen"));
		Assert.True(MainManager.Instance.GetAgreeKr());
	}

	[Fact]
	public void EscapeQuitsWhileATickIsMissing()
	{
		using GameRun run = new GameRun(null, "DEVICE_LANGUAGE=0");
		run.Do("wait 5", "click btnAgreeUse", "click btnAgreeInfo", "click btnAgreeInfo", "wait 2");
		Assert.False(MainManager.Instance.GetAgreeKr());

		run.Do("key Escape");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void TextsFollowDeviceLanguageAndItsChange()
	{
		using GameRun run = new GameRun(null, "DEVICE_LANGUAGE=1");
		Assert.Contains("\"Do you want to quit the game?\"", run.Do("wait 5", "key Escape", "wait 1", "screen"));

		string screen = run.Do("click btnNo", "send AdaptManager AdaptReceiveInt 2|0", "key Escape", "wait 1", "screen");
		Assert.Contains("\"게임을 종료하시겠습니까?\"", screen);
	}
}
