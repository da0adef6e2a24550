// Jobs M1–M9 (start, menu, game preload), played from the host's start, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Area730.Notifications;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests that start the game through Harness and play it as a user would, from the start scene
	/// into the menu, its settings dialog, the sign-in and social services and the game preload,
	/// checking the scene graph, PlayerPrefs and the engine driver's state. Most tests put stored
	/// values into PlayerPrefs in a setup callback that runs inside Harness.Start, before the start
	/// scene runs. They then wait until the Start Button is shown, which happens only after the
	/// word list has loaded. The helpers find objects by hierarchy path, capture what the engine
	/// logs during one action, and clear a static flag that otherwise lasts across scene loads.
	/// Nearly every test ends by requiring EngineDriver.Errors to be empty.
	/// </summary>
	public class MenuTests
	{
		/// <summary>
		/// The settings dialog is an instantiated prefab, so its root name ends in "(Clone)". Child
		/// names are appended to it, e.g. Settings + "OK".
		/// </summary>
		const string Settings = "Settings Dialog(Clone)/";

		/// <summary>
		/// The list is searched from its end, so where two objects share a path the one listed last
		/// wins. A path matches if it is equal, or if it ends after a slash: "Start Button/Label"
		/// matches "Canvas/Start Button/Label" but not "XStart Button/Label". Returns null when
		/// nothing matches.
		/// </summary>
		static GameObject Find(string path)
		{
			return EngineDriver.SceneObjects().Reverse()
				.FirstOrDefault(go => Player.PathOf(go) == path || Player.PathOf(go).EndsWith("/" + path));
		}

		/// <summary>
		/// Accepts a missing object, which counts as not shown. activeInHierarchy is also false
		/// when any parent is inactive.
		/// </summary>
		static bool Shown(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
		/// <summary>
		/// Gives null for a hidden or missing object, so asserting a label also fails when it is
		/// not visible.
		/// </summary>
		static string TextAt(string path) { return Shown(path) ? ScreenPrint.TextOf(Find(path)) : null; }
		/// <summary>
		/// Has no null check: a path that matches nothing throws NullReferenceException instead of
		/// failing an assertion.
		/// </summary>
		static T At<T>(string path) { return Find(path).GetComponent<T>(); }

		/// <summary>
		/// Defaults to a non-debug Android start with English as the system language. Waits up to
		/// 60 for the Start Button, which appears only after the word list has loaded.
		/// </summary>
		static Player StartToMenu(Action setup = null, RuntimePlatform platform = RuntimePlatform.Android, bool debug = false, SystemLanguage language = SystemLanguage.English)
		{
			Player player = Harness.Start(setup, platform, debug, language);
			Harness.WaitFor(player, () => Shown("Start Button"), 60);
			return player;
		}

		/// <summary>What the engine logged (sounds heard, services called) while the action ran.</summary>
		static string Heard(Action action)
		{
			// Console.Error is swapped for the duration of the action. The finally block puts the
			// old writer back even when the action throws, so later output does not keep going
			// into this test's StringWriter.
			TextWriter was = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try { action(); }
			finally { Console.SetError(was); }
			return log.ToString();
		}

		/// <summary>A new process: the game's once-per-process flag is clear again.</summary>
		static void FreshProcess()
		{
			// The flag is private and static, so it outlives scene loads and earlier tests in the
			// same process. Clear it inside a setup callback, before the start, so that the
			// first-launch sign-in path runs again.
			typeof(MenuController).GetField("GPGSActivated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}


		// M1
		[Fact]
		public void StartTurnsTheScreenToLandscapeAndBackThenOpensTheMenu()
		{
			Player player = Harness.Start();
			// Right after the start the screen is landscape. 0.05 s later it is portrait, still in
			// the start scene, and by about 0.35 s the menu is loaded.
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
			player.Wait(0.05f);
			Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
			Assert.Equal("start", EngineDriver.ActiveScene);
			player.Wait(0.3f);
			Assert.Equal("menu", EngineDriver.ActiveScene);
			Assert.Empty(EngineDriver.Errors);
		}

		/// <summary>
		/// A saved language overrides the system one. A saved name the game does not know, such as
		/// "KLINGON", falls back to English even with a Russian system, while German falls back to
		/// English as well.
		/// </summary>
		[Theory]
		[InlineData(null, SystemLanguage.English, "Play")]
		[InlineData(null, SystemLanguage.Russian, "Играть")]
		[InlineData(null, SystemLanguage.Belarusian, "Играть")]
		[InlineData(null, SystemLanguage.Ukrainian, "Играть")]
		[InlineData(null, SystemLanguage.German, "Play")]
		[InlineData("ENGLISH", SystemLanguage.Russian, "Play")]
		[InlineData("RUSSIAN", SystemLanguage.English, "Играть")]
		[InlineData("KLINGON", SystemLanguage.Russian, "Play")]
		public void MenuLanguageComesFromTheSavedChoiceElseTheSystemLanguage(string saved, SystemLanguage system, string startLabel)
		{
			StartToMenu(() => { if (saved != null) PlayerPrefs.SetString("language", saved); }, language: system);
			Assert.Equal(startLabel, TextAt("Start Button/Label"));
			// The first word's first letter is below 128 (ASCII) only for the English list. This
			// checks that the loaded dictionary matches the menu's language, not just its label.
			char letter = Singleton<Dictionary>.Instance.GetDictionary()[0][0];
			Assert.Equal(startLabel == "Play", letter < 128);
			Assert.Empty(EngineDriver.Errors);
		}

		// M2
		[Fact]
		public void FirstVisitFillsTheBarForFourSecondsWhileWordsLoadThenShowsTheMenu()
		{
			Player player = Harness.Start();
			player.Wait(2.3f);
			Assert.Equal("menu", EngineDriver.ActiveScene);
			// The menu loads at about 0.3 s, so at 2.3 s about 2 s of the 4 s fill have passed:
			// roughly 50%, which is inside the allowed 40–60 range.
			Assert.InRange(At<ProgressBar>("Splash/Progress Bar").GetValue(), 40f, 60f);
			Assert.False(Shown("Start Button") || Shown("Settings Button") || Shown("Ghost"));
			Assert.True(At<AudioSource>("Canvas").isPlaying);
			player.Wait(1.6f);
			Assert.False(Shown("Start Button"));
			Harness.WaitFor(player, () => Shown("Start Button"), 60);
			Assert.True(Time.time > 5f);
			Assert.False(Shown("Splash"));
			Assert.True(Shown("Settings Button") && Shown("About Button") && Shown("Facebook Button") && Shown("Ghost"));
			Assert.Equal("Play", TextAt("Start Button/Label"));
			Assert.Contains("MAGIC", Singleton<Dictionary>.Instance.GetDictionary());
			Assert.Empty(EngineDriver.Errors);
		}

		// M3
		[Fact]
		public void StartButtonSchedulesThreeRemindersClicksAndGoesToTheMap()
		{
			Player player = StartToMenu();
			string heard = Heard(() => Harness.Click(player, "Start Button"));
			Assert.Contains("Sound: start button click", heard);
			// The delays are sorted because the order of the Scheduled dictionary is not relied
			// on. 24, 48 and 168 hours are one, two and seven days. Id 1000 is the reminder that
			// carries the title.
			Assert.Equal(new[] { 24.0, 48.0, 168.0 }, AndroidNotifications.Scheduled.Values.Select(n => n.Delay.TotalHours).OrderBy(h => h));
			Assert.Equal("New words are waiting!", AndroidNotifications.Scheduled[1000].Title);
			player.Wait(0.7f);
			Assert.Equal("map", EngineDriver.ActiveScene);
		}

		[Fact]
		public void NotificationsSwitchedOffScheduleNoReminders()
		{
			Player player = StartToMenu();
			Harness.Click(player, "Settings Button");
			Harness.Click(player, Settings + "Notifications");
			Harness.Click(player, Settings + "OK");
			// The default of 1 means a missing key counts as notifications on, so 0 here proves
			// the switch was saved.
			Assert.Equal(0, PlayerPrefs.GetInt("notifications", 1));
			Assert.Empty(AndroidNotifications.Scheduled);
			Harness.Click(player, "Start Button");
			Assert.Empty(AndroidNotifications.Scheduled);
			Assert.Empty(EngineDriver.Errors);
		}

		// M4
		[Fact]
		public void SettingsSwitchTheLanguageAndReloadTheMenuInRussianAndBack()
		{
			Player player = StartToMenu();
			Harness.Click(player, "Settings Button");
			Assert.Equal("English", TextAt(Settings + "Language"));
			// English is first in the language list, so Left is disabled there. Right moves on to
			// Russian.
			Assert.False(At<UnityEngine.UI.Button>(Settings + "Left").enabled);
			Harness.Click(player, Settings + "Right");
			Assert.Equal("Русский", TextAt(Settings + "Language"));
			Harness.Click(player, Settings + "OK");
			// OK after a language change reloads the menu through its loading phase, so 0.1 s
			// later the Start Button is hidden while the Russian words load.
			player.Wait(0.1f);
			Assert.False(Shown("Start Button"));
			Harness.WaitFor(player, () => Shown("Start Button"), 60);
			Assert.Equal("Играть", TextAt("Start Button/Label"));
			Assert.Equal("RUSSIAN", PlayerPrefs.GetString("language"));
			Assert.Contains("ВЕДЬМА", Singleton<Dictionary>.Instance.GetDictionary());

			Harness.Click(player, "Settings Button");
			Assert.Equal("Русский", TextAt(Settings + "Language"));
			Harness.Click(player, Settings + "Left");
			Harness.Click(player, Settings + "OK");
			player.Wait(0.1f);
			Harness.WaitFor(player, () => Shown("Start Button"), 60);
			Assert.Equal("Play", TextAt("Start Button/Label"));
			Assert.Contains("MAGIC", Singleton<Dictionary>.Instance.GetDictionary());
			Assert.Empty(EngineDriver.Errors);
		}

		// M4 sound switch; the reloaded menu (M2's later visit) shows at once, keeps one music
		// object, only sends the Facebook app activation (M6) and doesn't activate Google Play again (M5)
		[Fact]
		public void SoundSwitchReloadsTheMenuSilentAndAtOnce()
		{
			Player player = StartToMenu();
			Harness.Click(player, "Settings Button");
			Assert.True(At<CheckBox>(Settings + "Sound").IsToggled());
			Harness.Click(player, Settings + "Sound");
			GooglePlayGames.PlayGamesPlatform.Activated = false;
			Harness.Click(player, Settings + "OK");
			player.Wait(0.1f);
			// Two activations: one from the first menu's wake and one from the reload.
			Assert.Equal(2, Facebook.Unity.FB.ActivateAppCount);
			Assert.False(GooglePlayGames.PlayGamesPlatform.Activated);
			Assert.True(Shown("Start Button") && Shown("Settings Button"));
			Assert.False(Shown("Splash"));
			Assert.Equal(0, PlayerPrefs.GetInt("sound_effects", 1));
			Assert.False(At<AudioSource>("Canvas").enabled);
			// The music object lasts across the reload, and the reload must not create a second
			// one.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<MusicPlayer>());
			Assert.False(MusicPlayer.Instance.sfxSource.enabled);
			// With sound effects off, clicking a button writes no "Sound:" lines to the log.
			Assert.DoesNotContain("Sound:", Heard(() => Harness.Click(player, "Settings Button")));
			Assert.False(At<CheckBox>(Settings + "Sound").IsToggled());
			Assert.Empty(EngineDriver.Errors);
		}

		[Fact]
		public void SettingsOkWithNoChangeOnlyClosesAndThePrivacyLinkOpens()
		{
			Player player = StartToMenu();
			MenuController menu = UnityEngine.Object.FindObjectOfType<MenuController>();
			Harness.Click(player, "Settings Button");
			Harness.Click(player, Settings + "Privacy Policy");
			Assert.Equal(new[] { "https://docs.example/wordgame/privacy-policy.md" }, EngineDriver.OpenedUrls);
			Harness.Click(player, Settings + "OK");
			player.Wait(0.1f);
			Assert.Null(Find("Settings Dialog(Clone)"));
			// Seeing the same MenuController instance proves that OK with no change did not reload
			// the menu.
			Assert.True(menu == UnityEngine.Object.FindObjectOfType<MenuController>());
			// Start was never clicked, so these three reminders come from OK with notifications
			// still on.
			Assert.Equal(3, AndroidNotifications.Scheduled.Count);
			Assert.Equal(1, PlayerPrefs.GetInt("sound_effects", 1));
			Assert.Empty(EngineDriver.Errors);
		}

		// M5
		[Fact]
		public void FirstAndroidLaunchSignsInSendsPendingAchievementsAndTheInfoButtonShowsThem()
		{
			Player player = StartToMenu(() => { FreshProcess(); PlayerPrefs.SetInt("pending_achievement_witch_hat", 1); });
			Assert.True(GooglePlayGames.PlayGamesPlatform.Activated);
			Assert.Equal(new[] { "ACHIEVEMENT_ID_FLORAL_WREATH", "ACHIEVEMENT_ID_WITCH_HAT" }, Social.ReportedAchievements.Keys.OrderBy(k => k));
			Assert.Equal(0, PlayerPrefs.GetInt("pending_achievement_witch_hat"));
			Assert.Contains("Social: achievements (2)", Heard(() => Harness.Click(player, "About Button")));

			Harness.Click(player, "Settings Button");
			Assert.Equal("Signed in to Google Play", TextAt(Settings + "Google"));
			Harness.Click(player, Settings + "Sign Out");
			Assert.Equal("Not signed in to Google Play", TextAt(Settings + "Google"));
			Assert.False(At<UnityEngine.UI.Button>(Settings + "Sign Out").interactable);
			Assert.Equal(0, PlayerPrefs.GetInt("signed_in"));
			Harness.Click(player, Settings + "OK");

			Harness.Click(player, "About Button");
			Assert.True(Social.localUser.authenticated);
			Assert.Equal(1, PlayerPrefs.GetInt("signed_in"));
			Assert.Empty(EngineDriver.Errors);
		}

		/// <summary>
		/// No stored keys means a first launch, so Android signs in. With force_sign_in_first_time
		/// 0, sign-in runs only if signed_in is 1. iPhone never signs in, even with no keys.
		/// </summary>
		[Theory]
		[InlineData(RuntimePlatform.Android, null, null, true)]
		[InlineData(RuntimePlatform.Android, 0, 0, false)]
		[InlineData(RuntimePlatform.Android, 0, 1, true)]
		[InlineData(RuntimePlatform.IPhonePlayer, null, null, false)]
		public void SignInRunsOnlyOnTheFirstLaunchOrAfterASuccessfulOne(RuntimePlatform platform, int? firstTime, int? signedIn, bool signsIn)
		{
			StartToMenu(() =>
			{
				if (firstTime.HasValue) PlayerPrefs.SetInt("force_sign_in_first_time", firstTime.Value);
				if (signedIn.HasValue) PlayerPrefs.SetInt("signed_in", signedIn.Value);
			}, platform);
			Assert.Equal(signsIn, Social.localUser.authenticated);
			Assert.Equal(signsIn ? 1 : 0, PlayerPrefs.GetInt("signed_in"));
			Assert.Empty(EngineDriver.Errors);
		}

		// M6
		[Fact]
		public void FacebookStartsWhenTheMenuWakesAndItsButtonOpensThePage()
		{
			Player player = StartToMenu();
			Assert.True(Facebook.Unity.FB.IsInitialized);
			Assert.Equal(1, Facebook.Unity.FB.ActivateAppCount);
			Harness.Click(player, "Facebook Button");
			Assert.Equal(new[] { "https://social.example/wordgame/" }, EngineDriver.OpenedUrls);
			Assert.Empty(EngineDriver.Errors);
		}

		// M7
		[Fact]
		public void BackKeyInTheMenuQuits()
		{
			Player player = StartToMenu();
			Assert.False(EngineDriver.QuitRequested);
			player.Key(KeyCode.Escape);
			Assert.True(EngineDriver.QuitRequested);
		}

		// M8
		[Fact]
		public void HatTreeWitchEyesAndGlowWormPlayTheirParts()
		{
			// max_hat_index 2 with hat_index 1: clicking moves to 2 and then wraps to 0, giving
			// the sprites wraith, witch, default. Index 0 is saved.
			Player player = Harness.Start(() => { PlayerPrefs.SetInt("max_hat_index", 2); PlayerPrefs.SetInt("hat_index", 1); });
			player.Wait(1f);
			Assert.False(Find("Logo/Glow Worm").activeSelf);
			Assert.Equal(0.75f, Find("Witch").transform.localScale.x, 3);
			Assert.Equal("hat_wraith", At<UnityEngine.UI.Image>("Witch/Hat").sprite.name);
			Harness.Click(player, "Witch/Hat");
			Assert.Equal("hat_witch", At<UnityEngine.UI.Image>("Witch/Hat").sprite.name);
			Harness.Click(player, "Witch/Hat");
			Assert.Equal("hat_default", At<UnityEngine.UI.Image>("Witch/Hat").sprite.name);
			Assert.Equal(0, PlayerPrefs.GetInt("hat_index", -1));

			Animator eyes = At<Animator>("Witch/Eyes");
			// The eyes' animator runs at speed 1 while blinking. Once the eyes are open the speed
			// is something other than 1.
			Harness.WaitFor(player, () => eyes.CurrentState == "Witch_EyesBlink", 60);
			Assert.Equal(1f, eyes.speed);
			Harness.WaitFor(player, () => eyes.CurrentState == "Witch_EyesOpen", 60);
			Assert.NotEqual(1f, eyes.speed);

			Harness.WaitFor(player, () => Shown("Start Button"), 60);
			Assert.True(Shown("Logo/Glow Worm"));
			Harness.Click(player, "Tree");
			Assert.Equal("GhostAnimation_HiddenByTree", At<Animator>("Ghost").CurrentState);
			Assert.Empty(EngineDriver.Errors);
		}

		[Theory]
		[InlineData(RuntimePlatform.WindowsPlayer, 12)]
		[InlineData(RuntimePlatform.WindowsEditor, 5)]   // the editor counts scrolls outside the saved game
		public void DesktopDebugButtonsUnlockLevelsAndSpellsThenWipeTheSaves(RuntimePlatform platform, int savedScrolls)
		{
			// Prefs go to a temporary file so that what is actually written to disk can be
			// checked.
			string prefs = Path.GetTempFileName();
			Player player = StartToMenu(() =>
			{
				EngineDriver.PrefsFile = prefs;
				PlayerPrefs.SetInt("scrolls_count", 5);
			}, platform);
			Harness.Click(player, "Debug Info Button");
			// On the Windows player the debug button adds 7 to the 5 stored scrolls.
			Assert.Equal(savedScrolls, PlayerPrefs.GetInt("scrolls_count"));
			Assert.All(Enumerable.Range(1, 26), level => Assert.InRange(PlayerPrefs.GetInt(level.ToString()), 1, 3));
			Assert.False(PlayerPrefs.HasKey("27"));
			Assert.Equal(3, PlayerPrefs.GetInt("spells_learned"));
			Harness.Click(player, "Debug Settings Button");
			Assert.False(PlayerPrefs.HasKey("1") || PlayerPrefs.HasKey("spells_learned"));
			// After the wipe the file still holds the line for int key "1", so the wipe is only in
			// memory. After Escape the file no longer has it, so the quit writes the prefs out.
			Assert.Contains(File.ReadAllLines(prefs), line => line.StartsWith("i\t1\t"));
			player.Key(KeyCode.Escape);
			Assert.DoesNotContain(File.ReadAllLines(prefs), line => line.StartsWith("i\t1\t"));
			File.Delete(prefs);
			Assert.Empty(EngineDriver.Errors);
		}

		[Fact]
		public void MobileDebugBuildShowsTheFpsCounterWhichTheDebugButtonToggles()
		{
			Player player = StartToMenu(debug: true);
			Assert.Contains(GUI.labels, l => l.EndsWith("fps)"));
			// In a mobile debug build the info button cannot be used. The settings debug button
			// turns the FPS label off and on.
			Assert.False(At<UnityEngine.UI.Button>("Debug Info Button").interactable);
			Harness.Click(player, "Debug Settings Button");
			Assert.Empty(GUI.labels);
			Harness.Click(player, "Debug Settings Button");
			Assert.Contains(GUI.labels, l => l.EndsWith("fps)"));
			Assert.Empty(EngineDriver.Errors);
		}

		// M9
		[Fact]
		public void PreloadShowsItsImageThenLoadsTheMap()
		{
			Player player = StartToMenu();
			Harness.Click(player, "Start Button");
			// Leaving the menu within 1 shows that Start goes through the preload scene, and after
			// a further 0.05 s the map is loaded.
			Harness.WaitFor(player, () => EngineDriver.ActiveScene != "menu", 1f);
			Assert.Equal("game preload", EngineDriver.ActiveScene);
			Assert.Equal(1f, At<CanvasGroup>("Preload Image").alpha);
			Assert.Equal("PreloadImageVisible", At<Animator>("Preload Image").CurrentState);
			Harness.NoExceptions();
			player.Wait(0.05f);
			Assert.Equal("map", EngineDriver.ActiveScene);
		}
	}
}
