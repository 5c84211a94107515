/*
 * Test helper: starts the game as the start does, with its own data folder and device settings,
 * and drives it with the start's commands. Tests share the engine stand-in's global state, so they
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	static readonly string[] SettingNames = { "GAME_DATA_DIR", "DEVICE_LANGUAGE", "DEVICE_NATION", "MORE_CDN_URL", "GDPR_IP_CHECK_URL" };

	public readonly string DataDir;

	/// <summary>
	/// Starts the game; settings are "NAME=value" pairs, dataDir reuses an earlier run's folder.
	/// </summary>
	public GameRun(string dataDir = null, params string[] settings)
	{
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
		foreach (string name in SettingNames)
			Environment.SetEnvironmentVariable(name, null);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		foreach (string setting in settings)
		{
			string[] pair = setting.Split('=', 2);
			Environment.SetEnvironmentVariable(pair[0], pair[1]);
		}
		Program.Start();
	}

	/// <summary>
	/// Runs the commands; returns what they printed (the screen).
	/// </summary>
	public string Do(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Program.Run(command, output);
		return output.ToString();
	}

	/// <summary>
	/// Buys an item in the shop: the player's info is saved, so the next start is a later one.
	/// </summary>
	public void BuyItem()
	{
		UIManager.Instance.Show<ShopPopup>(new Dictionary<string, object> { { "isGold", true } });
		Do("click Toggle2", "click btnItem1", "wait 1");
	}

	/// <summary>
	/// What the phone (standard output) and the log (standard error) printed while act ran.
	/// </summary>
	public static string Printed(Action act)
	{
		TextWriter output = Console.Out, error = Console.Error;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		Console.SetError(text);
		try { act(); }
		finally { Console.SetOut(output); Console.SetError(error); }
		return text.ToString();
	}

	/// <summary>
	/// Each later load of the scene at path holds two objects named Leftover under its UIRoot, as its
	/// scene file might.
	/// </summary>
	public static void LeaveUnderUIRoot(string path)
	{
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.path != path) return;
			for (int i = 0; i < 2; i++)
				new GameObject("Leftover").transform.SetParent(Find("UIRoot").transform, false);
		};
	}

	public static GameObject Find(string nameOrPath)
	{
		return Engine.Find(nameOrPath);
	}

	public void Dispose()
	{
		foreach (string name in SettingNames)
			Environment.SetEnvironmentVariable(name, null);
	}
}
