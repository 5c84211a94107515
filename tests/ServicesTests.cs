/*
 * Jobs 3 and 4 and the intro's branches to their scenes, with stubs/cdn served on loopback port 8765
 * (the catalogue's image addresses name it): the GDPR check from the IP answer, its scene and popup;
 * the more-games setup, deny and country filters, image checks and scene.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Answers requests to Url with files from stubs/cdn, and a 404 when the file is missing.
/// </summary>
public sealed class CdnServer : IDisposable
{
	public const string Url = "http://127.0.0.1:8765/";
	readonly HttpListener _listener = new HttpListener();

	public CdnServer()
	{
		string dir = AppContext.BaseDirectory;
		// Walks up from the test output directory to the first folder that holds stubs/cdn.
		while (!Directory.Exists(Path.Combine(dir, "stubs", "cdn")))
			dir = Path.GetDirectoryName(dir);
		string root = Path.Combine(dir, "stubs", "cdn");
		_listener.Prefixes.Add(Url);
		_listener.Start();
		// A single background loop answers requests one at a time until Dispose closes the
		// listener.
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext context = await _listener.GetContextAsync();
				// The request path maps onto the stub folder, so /more.json reads
				// stubs/cdn/more.json.
				string file = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
				if (File.Exists(file))
					context.Response.OutputStream.Write(File.ReadAllBytes(file));
				else
					context.Response.StatusCode = 404;
				// Closing the response sends it, with the file's bytes or an empty 404.
				context.Response.Close();
			}
		});
	}

	public void Dispose() => _listener.Close();
}

/// <summary>
/// xUnit makes one CdnServer for all tests in this class and disposes it when they finish.
/// </summary>
public class ServicesTests : IClassFixture<CdnServer>
{
	/// <summary>
	/// GameRun takes settings as name=value strings, and these point the IP check and the catalogue
	/// at stub files.
	/// </summary>
	const string De = "GDPR_IP_CHECK_URL=" + CdnServer.Url + "country-de.json";
	const string Us = "GDPR_IP_CHECK_URL=" + CdnServer.Url + "country-us.json";
	const string More = "MORE_CDN_URL=" + CdnServer.Url + "more.json";

	[Fact]
	public void GdprCountryWithoutConsentAsksThenAgreeSavesAndGoesOn()
	{
		string dataDir;
		// The data folder is kept so a second run can read what this one saved.
		using (GameRun run = new GameRun(null, De))
		{
			dataDir = run.DataDir;
			string screen = run.Do("wait 5", "screen");
			Assert.Contains("btnAgree", screen);
			Assert.DoesNotContain("MainView", screen);
			// The detail button's link shows up only in what the run prints.
			Assert.Contains("OpenURL: https://", GameRun.Printed(() => run.Do("click btnDetail")));
			Assert.Contains("MainView", run.Do("click btnAgree", "wait 2", "screen"));
		}
		using GameRun second = new GameRun(dataDir, De);
		Assert.Contains("MainView", second.Do("wait 5", "screen"));
		Assert.True(GdprManager.Instance.isGDPROptionBtnOn);
	}

	[Theory]
	[InlineData("click btnDisagree")]
	[InlineData("key Escape")]
	public void GdprSceneDisagreeOrEscapeQuits(string command)
	{
		using GameRun run = new GameRun(null, De);
		run.Do("wait 5", command);
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void OutsideGdprRegionIntroGoesStraightOn()
	{
		using GameRun run = new GameRun(null, Us);
		Assert.Contains("MainView", run.Do("wait 5", "screen"));
		Assert.False(GdprManager.Instance.isGDPROptionBtnOn);
	}

	// The intro reaches the GDPR scene before the answer only on a slow network: here the scene is
	// loaded while the check runs and looked at as it opens.
	[Theory]
	[InlineData(De, "btnAgree")]
	[InlineData(Us, "MainView")]
	public void GdprSceneShowsLoadingWhileIpCheckRuns(string answer, string next)
	{
		using GameRun run = new GameRun(null, answer);
		// At 0.01 seconds the IP check is still running.
		run.Do("wait 0.01");
		Assert.True(GdprManager.Instance.isGdprIpChecking);
		string opened = null;
		// The handler captures the screen at the moment the scene loads, before the check answers.
		SceneManager.sceneLoaded += (scene, mode) => opened = Program.ShowScreen("UIRoot");
		SceneManager.LoadScene(SceneTable.GdprScenePath);
		run.Do("wait 0.01");
		Assert.Contains("loadingPanel", opened);
		// Two seconds later the loading panel is gone, and the DE answer shows the agree button
		// while the US answer goes on to the main view.
		string screen = run.Do("wait 2", "screen");
		Assert.DoesNotContain("loadingPanel", screen);
		Assert.Contains(next, screen);
	}

	[Fact]
	public void OptionsGdprPopupHasTwoPagesAndClosesOnBack()
	{
		using GameRun run = new GameRun(null, De);
		run.Do("wait 5", "click btnAgree", "wait 2");
		MonoSingleton<UIManager>.Instance.Show<GameOptionPopup>();
		run.Do("wait 1", "click btnGdpr", "wait 1");
		Assert.True(GameRun.Find("GdprPopup/imgPopup/firstPage") != null);
		run.Do("click btnNext");
		Assert.Contains("How your data is used", run.Do("screen"));
		// Next replaces the first page with the second page's text.
		Assert.True(GameRun.Find("GdprPopup/imgPopup/firstPage") == null);
		run.Do("key Escape", "wait 1");
		// Escape closes only the GDPR popup, so the options popup and its btnGdpr stay.
		Assert.True(GameRun.Find("GdprPopup") == null);
		Assert.True(GameRun.Find("btnGdpr") != null);
	}

	/// <summary>
	/// Each row gives the device nation, whether game13.png should be downloaded, and whether
	/// game14.png should be downloaded.
	/// </summary>
	[Theory]
	[InlineData("", false, false)]
	[InlineData("US", false, false)]
	[InlineData("DE", false, true)]
	[InlineData("KR", true, true)]
	public void CatalogueKeepsGamesOfDeviceCountryAndLeavesOutItself(string nation, bool allowedKrJp, bool deniedUs)
	{
		using GameRun run = new GameRun(null, More, "DEVICE_NATION=" + nation);
		run.Do("wait 1");
		// game12.png is there in every row, and parking.png in none.
		Assert.True(File.Exists(Path.Combine(run.DataDir, "game12.png")));
		Assert.Equal(allowedKrJp, File.Exists(Path.Combine(run.DataDir, "game13.png")));
		Assert.Equal(deniedUs, File.Exists(Path.Combine(run.DataDir, "game14.png")));
		Assert.False(File.Exists(Path.Combine(run.DataDir, "parking.png")));
	}

	[Theory]
	[InlineData("com.example.denied", false)]
	[InlineData("com.example.parking", true)]
	public void DeniedAppGetsNoCatalogue(string appId, bool served)
	{
		using GameRun run = new GameRun();
		// The message fields are split on '|'; the app id is the fourth and the catalogue URL the
		// fifth.
		run.Do("wait 0.1", "send MoreManager NativeMoreSet AOS_PACKAGE|png|KR|" + appId + "|" + CdnServer.Url + "more.json|0|0", "wait 1");
		// A denied app id gets neither the row image nor a ready more-games view.
		Assert.Equal(served, File.Exists(Path.Combine(run.DataDir, "bg_row.png")));
		Assert.Equal(served, MoreManager.Instance.isMoreViewOk());
	}

	[Fact]
	public void LaterStartShowsMoreGamesOnceImagesCheckOut()
	{
		string dataDir;
		using (GameRun first = new GameRun(null, More))
		{
			dataDir = first.DataDir;
			Assert.Contains("MainView", first.Do("wait 5", "screen"));
			first.BuyItem();
		}
		string broken = Path.Combine(dataDir, "game05.png");
		// A downloaded image overwritten with text is deleted by the next run.
		File.WriteAllText(broken, "no image");
		using (GameRun second = new GameRun(dataDir, More))
			Assert.Contains("MainView", second.Do("wait 5", "screen"));
		Assert.False(File.Exists(broken));

		using GameRun third = new GameRun(dataDir, More);
		// The install notice for game03 is sent at once, before the more-games screen is built.
		string screen = third.Do("wait 0.01", "send MoreManager NativeInstallPackage com.example.game03", "wait 5", "screen");
		MoreButton installed = null;
		// Looks through buttons btnGame1 to btnGame12 for the one showing game03.
		for (int i = 1; i <= 12; i++)
		{
			MoreButton button = GameRun.Find("btnGame" + i).GetComponent<MoreButton>();
			if (button.packageInfo == "com.example.game03")
				installed = button;
		}
		Assert.True(installed._imgGotIt.enabled);
		Assert.True(installed._imgIcon.color.a < 1f);
		// The split gives one piece more than there are got-it marks, so after dropping the first
		// piece exactly one mark is left.
		Assert.Single(screen.Split("imgGotIt [")[1..]);

		string package = GameRun.Find("btnGame1").GetComponent<MoreButton>().packageInfo;
		// Clicks show up only as the [phone] lines the run prints.
		Assert.Contains("[phone] store page: " + package, GameRun.Printed(() => third.Do("click btnGame1")));
		Assert.Contains("[phone] MOREGAMES", GameRun.Printed(() => third.Do("click btnMore")));
		Assert.Contains("MainView", third.Do("click btnStart", "wait 2", "screen"));
	}

	[Fact]
	public void EscapeLeavesMoreGamesForMainScreen()
	{
		using GameRun first = new GameRun(null, More);
		first.Do("wait 5");
		first.BuyItem();
		using GameRun second = new GameRun(first.DataDir, More);
		// The second start shows the more-games buttons, and Escape leaves them for the main view.
		Assert.Contains("btnGame12", second.Do("wait 5", "screen"));
		Assert.Contains("MainView", second.Do("key Escape", "wait 2", "screen"));
	}
}
