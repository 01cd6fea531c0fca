/*
 * Drives whole games through the in-process harness to check the garage's settings and side
 * windows: the girl bonus on prizes, the rate and social windows, ad consent, graphics and control
 * choices, own music files, the internet gate on upgrades, Russian locale behaviour and
 * localization coverage. Helpers layer on each other: NewGame installs and plays the intro race,
 * Race plays one grid race and returns the shown prize, Log captures console output so links and
 * consent can be checked. The connection check is steered by pointing ExternalController.CheckURL
 * at one of two local addresses.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GarageSettingsTests
{
	// An address answering every request 200 (the internet check passes), and one nobody listens on.
	static readonly string Online = Listen(true), Offline = Listen(false);

	static string Listen(bool _answer)
	{
		// Port 0 lets the system pick a free loopback port, read back from LocalEndpoint to build
		// the URL.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
		// Stopping right after binding leaves an address nobody listens on, so connections to it
		// fail; otherwise a background thread serves it, and being a background thread it does not
		// keep the test process alive.
		if (!_answer) l.Stop();
		else new Thread(() =>
		{
			// Per connection: read one chunk of up to 4096 bytes without parsing it, write a fixed
			// empty 200 reply, dispose the client; an IOException from a client that drops early
			// is swallowed so the loop keeps serving.
			while (true)
				using (var c = l.AcceptTcpClient())
					try { c.GetStream().Read(new byte[4096], 0, 4096); c.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n")); }
					catch (IOException) { }
		}) { IsBackground = true }.Start();
		return url;
	}

	/// <summary>
	/// Accepting the consent window is the first step of a new install; the intro race then ends in
	/// the garage.
	/// </summary>
	static void NewGame() { Game.NewInstall(); Game.Do("click GDPR/AcceptButton"); IntroRace(); }

	// From a new game's start to the garage after the intro race.
	static void IntroRace()
	{
		// Each harness Start restores CheckURL to its offline default, so it has to be set after
		// the install and before the first race.
		ExternalController.CheckURL = Online;
		Game.FirstRaceToGarage();
	}

	// Wins the second race of the grid and comes back (the check then asks _back); returns the prize shown.
	static float Race(string _back = null)
	{
		Game.Do("call UIEventConroller.OpenRaceGridButtonHandler", "call UIEventConroller.RaceGridItemHandler 1", "call UIEventConroller.StartRaceHandler", "wait 4", "key I", "wait 1");
		// Read while the result window is still up, before Exit leaves the race scene.
		string prize = Game.Texts().First(t => t.StartsWith("[ResultWindowLabels4]"));
		// Set after the race but before Exit, so only the check made on the way back to the garage
		// uses _back.
		if (_back != null) ExternalController.CheckURL = _back;
		Game.Do("call RaceUI.Exit", "wait 1");
		Game.Story();
		// Takes everything after the first '$' and parses it with the invariant culture, so a
		// label ending "$1500.5" gives 1500.5 whatever the machine's locale.
		return float.Parse(prize.Substring(prize.IndexOf('$') + 1), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// CallerFilePath is filled at compile time with this file's path, so src is found beside the
	/// tests folder whatever the working directory.
	/// </summary>
	static string Src([CallerFilePath] string _file = "") { return Path.Combine(Path.GetDirectoryName(_file), "..", "src"); }

	static string Log(Action _a)
	{
		// The action's console output goes to a StringWriter; finally puts the previous writer
		// back even if the action throws, so later output is not lost.
		TextWriter was = Console.Out, w = new StringWriter();
		Console.SetOut(w);
		try { _a(); } finally { Console.SetOut(was); }
		return w.ToString();
	}

	[Fact]
	public void LockedGirlIgnoredPickedGirlRaisesPrizes()
	{
		NewGame();
		// Baseline prize with no girl chosen; the intro race has already been played.
		float before = Race();
		Game.Do("call OffersController.CloseUniqueOfferWindow", "call UIEventConroller.OpenGirlsPanelHandler", "click GirlsSprites1");
		// Clicking the first girl only previews her: her price and name show while she stays
		// unchosen.
		Assert.True(Game.Shows("[Text] R3.0K") && Game.Shows("[NameLabel] KSYUHA"));
		Assert.Equal(Color.white, Scenes.Find("GirlsSprites2", true).GetComponent<Image>().color);
		Game.Do("click GirlsSprites2", "call UIGirlsPanelController.AcceptCurrentGirlHandler");
		Assert.True(Game.Shows("[CurrentGirlBonus] +10% PRIZE MONEY"));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentGirlID"));
		// The same race won with girl 2 must pay 10% more, to two decimal places: a baseline of
		// 1000 expects 1100.
		Assert.Equal(before * 1.1f, Race(), 2);
	}

	[Fact]
	public void RateWindowAfterThirdRaceAndSocialWindowAfterEighth()
	{
		NewGame();
		// With the intro race counted, these two calls make three races, after which the rate
		// window is expected.
		Race();
		Race();
		Assert.True(Game.Shows("[RateWindowText] Like the game?"));
		Game.Do("call UIEventConroller.NextCarHandler", "call UIController.RateHandler 5", "wait 1");
		Assert.True(Game.Shows("[CarNameLabel] BANDIT") && Game.Shows("Store in ") && Scenes.Find("RateWindowCloseButtonGO", true) == null);
		// Rating 5 sends the player to the store; the store link is printed during the next four
		// seconds, after which the store notice is gone.
		Assert.Contains("market://details", Log(() => Game.Do("wait 4")));
		Assert.False(Game.Shows("Store in"));
		// -1 is checked here as the value left once the player has rated.
		Assert.Equal(-1, Game.One<DataController>().RacesToRateWindow);
		// Races four to eight; each may end with an ad offer, closed so the next race starts from
		// the garage.
		for (int i = 4; i <= 8; i++) { Race(); Game.Do("call OffersController.CloseAdOfferWindow"); }
		// Captured so the assertion below can check that this exact money line no longer shows
		// after the redirect.
		string money = Game.Texts().First(t => t.StartsWith("[PlayerMoney]"));
		// In English the VK button is absent and the social link printed is facebook's.
		Assert.True(Game.Shows("[TopText] JOIN US") && Scenes.Find("VKButtonGO", true) == null);
		Assert.Contains("facebook.com", Log(() => Game.Do("call UIController.RedirectVKWindow")));
		Assert.False(Game.Shows("JOIN US") || Game.Shows(money));
		Assert.Equal(1, PlayerPrefs.GetInt("VKWindowOpened"));
	}

	[Fact]
	public void ConsentAnswerReachesAdsOnLaterStartAndPolicyStaysAccepted()
	{
		Game.NewInstall();
		Assert.True(Game.Shows("[Text] Show ads that fit your interests?") && Game.Shows("[Text] No") && Game.Shows("Privacy policy"));
		// Ads are declined, then the privacy policy accepted; the decline must reach the ads as
		// "consent False" during the intro race.
		Game.Do("click GDPR/DeclineButton", "call UIController.AcceptPrivacyPolicy");
		Assert.Null(Scenes.Find("GDPR_WindowGO", true));
		Assert.Contains("consent False", Log(IntroRace));
		Game.Do("call GameController.ChangeAdConsent");
		Assert.True(Game.Shows("[Title] Ads") && Game.Shows("[Text] Yes"));
		Game.Do("click GDPR/AcceptButton");
		// Changing the consent answer quits the game, so the new answer is only seen on the next
		// Start, which logs "consent True".
		Assert.True(EngineHost.Quitting);
		Assert.Contains("consent True", Log(() => Game.Start()));
		// The policy stays accepted over the restart: neither the policy text nor the consent
		// window comes back.
		Assert.False(Game.Shows("Privacy policy") || Scenes.Find("GDPR_WindowGO", true) != null);
	}

	[Fact]
	public void GraphicsAndControlSettingsKeptAcrossRestart()
	{
		NewGame();
		Game.Do("call UIController.OpenGraphicSettingsWindow", "call UIGraphicSettingsPanelController.SelectGraphicLevel 1", "call UIGraphicSettingsPanelController.SelectGraphicLevel 0");
		// Titles are listed HIGH, NORMAL, LOW; level 0 is the last one selected.
		Assert.Equal(new[] { "[Title] HIGH", "[Title] NORMAL", "[Title] LOW" }, Game.Texts().Where(t => t.StartsWith("[Title]")));
		Game.Do("call UIController.ReturnButtonHandler", "call UIController.OpenControlSettingsWindow", "call UIControlSettingsPanelController.SelectControlType 1", "call UIControlSettingsPanelController.SelectBehaviourType 1", "call UIController.ReturnButtonHandler");
		// Control changes made in the garage do not show the in-race notice.
		Assert.False(Game.Shows("APPLIES IN RACE"));
		// Quit then Start over the same data folder stands in for a new process.
		Game.Do("quit");
		Game.Start();
		Assert.Equal(ControlTypeE.Touch, ControlSettings.CurrentControlType);
		Assert.Equal(1, ControlSettings.BehaviourType);
		Game.Do("call UIController.OpenGraphicSettingsWindow");
		// The highlight colour on LOW shows level 0, the last choice, survived the restart.
		Assert.Equal(new Color(1f, 0.87f, 0f), Object.FindObjectsOfType<Text>().Single(t => t.text == "LOW").color);
	}

	[Fact]
	public void OwnMusicFilesSwitchAndVolumeKeptAcrossRestart()
	{
		string dir = Path.Combine(Path.GetTempPath(), "racing-music-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Music"));
		// Two mp3 files and one text file; the track counter "/2" below shows only the mp3 files
		// are counted.
		foreach (string f in new[] { "A.mp3", "B.mp3", "notes.txt" }) File.WriteAllText(Path.Combine(dir, "Music", f), "");
		// Cleared in finally, so the restart and later tests run without this folder.
		Environment.SetEnvironmentVariable("GAME_INSTALL_DIR", dir);
		try
		{
			Game.NewInstall();
			// The short wait lets the track list load before the first label is read.
			Game.Do("wait 0.2");
			string first = Game.Texts().First(t => t.StartsWith("[FileNameLabel]"));
			Game.Do("call UIMusicController.MP_RightSwitchTrack", "wait 0.1");
			Assert.True(Game.Shows("/2") && !Game.Shows(first));
			Game.Do("call UIMusicController.MP_LeftSwitchTrack", "wait 0.1", "call Slider.set_value 0.3 on UIMusicController/VolumeSlider", "quit");
			// Switching left returns to the first track's label.
			Assert.Contains(first, Game.Texts());
		}
		finally { Environment.SetEnvironmentVariable("GAME_INSTALL_DIR", null); }
		// Without the folder the restart plays a built-in track group; the volume set on the
		// slider, 0.3, must be kept within three decimals.
		Game.Start();
		Game.Do("wait 1");
		Assert.True(Game.Shows("[ResGroupNameLabel] Biting Elbows"));
		Assert.Equal(0.3f, MusicController.Instance.AudioS.volume, 3);
	}

	[Fact]
	public void InternetCheckGatesUpgradesFromThirdRaceAndRetries()
	{
		NewGame();
		// Intro race plus this one makes two races, so the next garage check is the first gated
		// one.
		Race();
		ExternalController.CheckURL = Offline;
		// Each short wait lets the connection check finish before the screen is read.
		Game.Do("call UIEventConroller.UpgradeButtonHandler", "wait 0.1");
		Assert.True(Game.Shows("[IW_Text] Upgrade needs internet") && !Game.Shows("ENGINE"));
		ExternalController.CheckURL = Online;
		// The information window has to be closed before the upgrade is tried again.
		Game.Do("call UIEventConroller.CloseInformationWindow", "call UIEventConroller.UpgradeButtonHandler", "wait 0.1");
		Assert.True(Game.Shows("[Title] ENGINE"));
		Game.Do("call UIController.ReturnButtonHandler");
		// The third race; returning while offline must open the big need-internet window.
		Race(Offline);
		Assert.True(Game.Shows("[BigNeedInternetWindowLabels0]"));
		// A retry while still offline keeps the window and its button.
		Game.Do("call UIController.UpdateBigInternetWindow", "wait 0.1");
		Assert.NotNull(Scenes.Find("BigNeedInternetWindowButtonGO", true));
		ExternalController.CheckURL = Online;
		Game.Do("call UIController.UpdateBigInternetWindow", "wait 0.1");
		Assert.False(Game.Shows("[BigNeedInternetWindowLabels0]"));
	}

	[Fact]
	public void RussianSystemLanguageGivesRussianGame()
	{
		// A Russian LANG starts with a different car and no consent window.
		Game.NewInstall("ru_RU.UTF-8");
		Assert.True(Game.Shows("[CarNameLabel] VESTA") && Scenes.Find("GDPR_WindowGO", true) == null);
		IntroRace();
		Assert.True(Game.Shows("[CarNameLabel] KOPEYKA") && Game.Shows("[Text] ГРАФИКА"));
		Assert.NotNull(Scenes.Find("VKButtonGO", true));
		// Consent is stored as 1 without the window being shown.
		Assert.Equal(1, PlayerPrefs.GetInt("result_gdpr"));
		Assert.Contains("vk.com", Log(() => Game.Do("call UIEventConroller.RedirectToVK")));
		// A German locale is treated like English: its own starting car and the consent window
		// again.
		Game.NewInstall("de_DE.UTF-8");
		Assert.True(Game.Shows("[CarNameLabel] LEGEND") && Scenes.Find("GDPR_WindowGO", true) != null);
	}

	[Fact]
	public void LocalizationHoldsEveryIdTheScriptsReadInBothLanguages()
	{
		// Every script under src is read as one string so its literal localization keys can be
		// searched.
		string src = string.Concat(Directory.GetFiles(Src(), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
		foreach (string lang in new[] { "en_US.UTF-8", "ru_RU.UTF-8" })
		{
			Game.NewInstall(lang);
			// DebugEnglishVariant is private and static, so it is called by reflection; its
			// printed output must hold no "ERROR".
			Assert.DoesNotContain("ERROR", Log(() => typeof(Localiz).GetMethod("DebugEnglishVariant", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null)));
			// For a match such as Dict["Start"], group 1 names the Localiz static field to read,
			// cast to IDictionary, and group 2 is the key it must contain.
			foreach (Match m in Regex.Matches(src, @"(Dict|Structs|StoryData)\[""(\w+)""\]"))
				Assert.True(((IDictionary)typeof(Localiz).GetField(m.Groups[1].Value).GetValue(null)).Contains(m.Groups[2].Value), lang + " " + m.Value);
			// The IDs the scripts give the information, confirmation and need-internet windows.
			foreach (Match m in Regex.Matches(src, @"(?:Window|Wrapper)\(\s*""(\w+)""(?:,\s*""(\w+)"")?"))
				Assert.True(Localiz.Dict.ContainsKey(m.Groups[1].Value) && (m.Groups[2].Value == "" || Localiz.Dict.ContainsKey(m.Groups[2].Value)), lang + " " + m.Value);
			// The name and bonus are joined, so the check passes when either of them is non-empty.
			foreach (GirlInfo g in Game.One<GirlsDatabase>().Girls) Assert.NotEmpty(Localiz.GetGirlName(g.ID_Name) + Localiz.GetGirlBonus(g));
		}
	}
}
