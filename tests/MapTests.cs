// Jobs P1–P9 (the map), played from the host's start through the menu's start button, and the
// rules they rest on.
using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Drives the real menu and map from a host start and reads the screen through Player.Show and
	/// scene objects. Each test starts from a reset plus whatever prefs its setup writes.
	/// </summary>
	public class MapTests
	{
		/// <summary>
		/// Path prefix of the level dialog's clone, to which child names are appended.
		/// </summary>
		const string ChooseLevel = "Choose Level Dialog(Clone)/";

		/// <summary>Each test is a new launch of the app: the map's per-session video count, kept in
		/// a static as the game keeps it for the process, starts again.</summary>
		public MapTests()
		{
			// xUnit builds a new instance for each test, so this zeroes the private static before
			// every test. Without it, videos watched in one test would count against the free pack
			// in the next.
			typeof(MapController).GetField("sFreeItemsRetrieved", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		}

		static GameObject Find(string path)
		{
			// Reverse makes the most recent object win when a clone and an older copy are both
			// active. A path matches whole or as a suffix after a slash, so "Start Button" does
			// not match "Restart Button".
			return EngineDriver.SceneObjects().Reverse()
				.FirstOrDefault(go => go.activeInHierarchy && (Player.PathOf(go) == path || Player.PathOf(go).EndsWith("/" + path)));
		}

		static string TextAt(string path) { GameObject go = Find(path); return go == null ? null : ScreenPrint.TextOf(go); }

		static string[] Dialogs()
		{
			// Returns the names of active dialog clones with "(Clone)" removed, such as "Rate
			// Dialog", for exact-list comparisons.
			return EngineDriver.SceneObjects().Where(go => go.activeInHierarchy && go.name.EndsWith("Dialog(Clone)"))
				.Select(go => go.name.Replace("(Clone)", "")).ToArray();
		}

		/// <summary>From the menu's start button to the opened map.</summary>
		static void StartFromMenu(Player player)
		{
			Harness.WaitFor(player, () => Find("Start Button") != null, 30);
			Harness.Click(player, "Start Button");
			Harness.WaitFor(player, () => EngineDriver.ActiveScene == "map", 30);
			// Runs one more second of map time before the caller reads the screen.
			player.Wait(1f);
		}

		static Player OpenMap(Action setup = null)
		{
			Player player = Harness.Start(setup);
			StartFromMenu(player);
			return player;
		}

		/// <summary>A saved game: levels before the current one solved with the given stars, the
		/// current one open.</summary>
		static Action Levels(int current, int stars = 3, Action more = null)
		{
			return () =>
			{
				// Every earlier level gets the same star count, which drives the act choice and
				// the star totals in the act tests.
				for (int i = 1; i < current; i++) PlayerPrefs.SetInt(i.ToString(), stars);
				PlayerPrefs.SetInt(current.ToString(), 0);
				if (more != null) more();
			};
		}

		/// <summary>
		/// Stored as DateTime.ToBinary text, the form the streak test parses back with FromBinary.
		/// A negative hours value gives a time in the future, as a clock set back would leave.
		/// </summary>
		static string HoursAgo(double hours) { return DateTime.UtcNow.AddHours(-hours).ToBinary().ToString(); }

		/// <summary>
		/// Falls back to the game's start count when the key is unset.
		/// </summary>
		static int Scrolls { get { return PlayerPrefs.GetInt("scrolls_count", PlayerStatsManager.START_SCROLLS_COUNT); } }
		static int Glows { get { return PlayerPrefs.GetInt("glows_count", 10); } }

		/// <summary>The end of a level as the game leaves it: its stars saved, gameplay music, and
		/// the victory dialog's Continue to the map.</summary>
		static void FinishLevel(Player player, int level, int stars)
		{
			GameController.levelNumber = level;
			// Stars are saved through LevelManager before the map loads, so the map sees the
			// result on arrival.
			Singleton<LevelManager>.Instance.SetLevelStars(level, stars);
			// Starting the gameplay music lets P7 check that the map switches back to the menu
			// music.
			MusicPlayer.Instance.PlayGameplayMusic();
			GamePreloadController.LoadMapScene();
			// A short wait runs before polling the scene. The map is then given 2 s to bring up
			// its post-level dialog.
			player.Wait(0.2f);
			Harness.WaitFor(player, () => EngineDriver.ActiveScene == "map", 30);
			player.Wait(2f);
		}

		// ---- P1–P9 ----

		[Fact]
		public void P1_OpeningShowsTheActPointStatesIconsAndCounters()
		{
			// Levels 1–6 carry these stars, 7 is the open level and everything from 8 on is
			// locked.
			int[] stars = { 3, 2, 1, 3, 3, 2 };
			Player player = OpenMap(() =>
			{
				for (int i = 0; i < stars.Length; i++) PlayerPrefs.SetInt((i + 1).ToString(), stars[i]);
				PlayerPrefs.SetInt("7", 0);
				PlayerPrefs.SetInt("scrolls_count", 8);
				PlayerPrefs.SetInt("glows_count", 4);
			});
			string screen = player.Show();
			Assert.Contains("map: levels 1-50, scrolled to -430", screen);
			Assert.Contains("points: 1 ***, 2 **, 3 *, 4 ***, 5 ***, 6 **, 7 current, 8-50 locked", screen);
			Assert.Contains("icons: hat icon on 12, book icon on 27, hat icon on 45", screen);
			Assert.Contains("gift: hidden", screen);
			Assert.Equal("8", TextAt("Top Panel/Scrolls Count"));
			Assert.Equal("4", TextAt("Top Panel/Glows Count"));
			Assert.Equal("7", TextAt("Points/7/Point/Level Name"));
			// The open level's point glows.
			Assert.True(Find("Points/7/Glow").activeSelf);
			Harness.NoExceptions();
		}

		[Fact]
		public void P2_ChoosingALevelShowsItsDialogAndStartsIt()
		{
			Player player = OpenMap(Levels(8));
			// Level 9 is locked, so clicking it opens nothing.
			player.Click("Points/9/Point");
			player.Wait(0.5f);
			Assert.Empty(Dialogs());

			Harness.Click(player, "Points/3/Point");
			player.Wait(0.5f);
			Assert.Equal("Level 3", TextAt(ChooseLevel + "Title"));
			Assert.StartsWith("Collect ", TextAt(ChooseLevel + "Task"));
			Assert.Contains("level dialog stars: 3", player.Show());
			player.Key(KeyCode.Escape);
			player.Wait(0.5f);
			Assert.Empty(Dialogs());
			Assert.Equal("map", EngineDriver.ActiveScene);

			Harness.Click(player, "Points/8/Point");
			player.Wait(0.5f);
			// A find-words level shows a word-count task and no stars.
			Assert.Matches("^Find [0-9]+ words$", TextAt(ChooseLevel + "Task"));
			Assert.Null(Find(ChooseLevel + "Star 1"));
			Harness.Click(player, ChooseLevel + "Close");
			player.Wait(0.5f);
			Assert.Empty(Dialogs());

			Harness.Click(player, "Points/8/Point");
			player.Wait(0.5f);
			Harness.Click(player, ChooseLevel + "Start");
			// Starting level 8 charges two scrolls, 12 → 10, shown in a minus-scroll popup.
			Assert.Equal("-2", TextAt("Minus Scroll/Minus Scroll Count"));
			// A second tap while the dialog fades out charges nothing more.
			player.Click(ChooseLevel + "Start");
			Assert.Equal(10, Scrolls);
			Harness.NoExceptions();
			// The game scene follows within 3 s, with the chosen level set.
			Harness.WaitFor(player, () => EngineDriver.ActiveScene == "game", 3);
			Assert.Equal(8, GameController.levelNumber);
		}

		[Fact]
		public void P3_OutOfScrollsShowsTheMessageAndTheFirstGift()
		{
			// With 0 scrolls, tapping a point shows a message instead of the dialog, reveals the
			// gift and logs an analytics event; the message is gone 4 s later.
			Player player = OpenMap(() => PlayerPrefs.SetInt("scrolls_count", 0));
			Assert.Contains("gift: hidden", player.Show());
			Harness.Click(player, "Points/1/Point");
			player.Wait(1f);
			Assert.Empty(Dialogs());
			Assert.Contains("No Scrolls Message: You have no scrolls left.", player.Show());
			Assert.Contains("gift: shown", player.Show());
			Assert.Contains(GoogleAnalyticsV4.LoggedEvents, e => e.label == "no_more_scrolls");
			player.Wait(4f);
			Assert.Null(TextAt("No Scrolls Message"));
			Harness.NoExceptions();
		}

		[Fact]
		public void P4_StoresOpenFromTheCountersAndTheFreePackPlaysAVideo()
		{
			Player player = OpenMap();
			Harness.Click(player, "Add Scrolls");
			Harness.Click(player, "Scrolls Store Dialog(Clone)/Pack 2");
			player.Wait(0.2f);
			Assert.Empty(Dialogs());
			Assert.Equal(12, Scrolls);

			Harness.Click(player, "Add Glows");
			Assert.Contains("free pack: available", player.Show());
			Harness.Click(player, "Hints Store Dialog(Clone)/Free Pack");
			player.Wait(0.2f);
			Assert.Equal("Free glow-worm", TextAt("Free Hints Dialog(Clone)/Title"));
			Harness.Click(player, "Free Hints Dialog(Clone)/Yes");
			Assert.Equal(1, Advertisement.ShowCount);
			Assert.Equal("11", TextAt("Top Panel/Glows Count"));
			Assert.Equal(11, Glows);
			Harness.NoExceptions();
		}

		[Fact]
		public void P5_DailyGiftGivesTheStreakDaysBonusOnceForPlayersPastLevel12()
		{
			// Streak day 3 pays 4 scrolls and 4 glows: 12 → 16 and 10 → 14.
			Player player = OpenMap(Levels(14, 3, () => PlayerPrefs.SetInt("gift_streak_day", 3)));
			Assert.Contains("gift: shown", player.Show());
			Harness.Click(player, "Gift");
			player.Wait(0.2f);
			Assert.Equal("4", TextAt("Daily Bonus Dialog(Clone)/Scrolls"));
			Assert.Equal("4", TextAt("Daily Bonus Dialog(Clone)/Glows"));
			Assert.Equal("16", TextAt("Top Panel/Scrolls Count"));
			Assert.Equal("14", TextAt("Top Panel/Glows Count"));
			Assert.Contains("gift: hidden", player.Show());
			Harness.Click(player, "Daily Bonus Dialog(Clone)/OK");
			player.Wait(0.2f);
			Assert.Empty(Dialogs());

			Harness.Click(player, "Back");
			StartFromMenu(player);
			// After going back to the menu and in again, the gift stays hidden.
			Assert.Contains("gift: hidden", player.Show());
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(60, 3, "Solve level 100 to open the next act.")]
		[InlineData(120, 2, "You have 238 stars. Collect 240 stars to open the next act.")]
		public void P6_ActButtonsMoveBetweenActsOrTellWhatIsMissing(int current, int stars, string message)
		{
			Player player = OpenMap(Levels(current, stars));
			Assert.Contains("map: levels 51-100", player.Show());
			Harness.Click(player, "Previous Act");
			// Previous Act goes from act 2 to the end of act 1, scrolled to −7890; a second press
			// stays in act 1.
			Assert.Contains("map: levels 1-50, scrolled to -7890", player.Show());
			Harness.Click(player, "Previous Act");
			Assert.Contains("map: levels 1-50", player.Show());
			Harness.Click(player, "Next Act");
			Assert.Contains("map: levels 51-100", player.Show());
			Harness.Click(player, "Next Act");
			// In the second row, 119 solved levels at 2 stars give 238 stars, two short of 240.
			Assert.Equal(message, TextAt("Next Act Dialog(Clone)/Message"));
			Assert.Contains("map: levels 51-100", player.Show());
			// The message dialog lasts more than 7 s and less than 9 s.
			player.Wait(7f);
			Assert.NotNull(Find("Next Act Dialog(Clone)"));
			player.Wait(2f);
			Assert.Null(Find("Next Act Dialog(Clone)"));
			Harness.NoExceptions();
		}

		[Fact]
		public void P7_AfterALevelTheMapShowsItsDialogAndTheMapMusic()
		{
			Player player = OpenMap(Levels(20));
			FinishLevel(player, 5, 3);
			// Finishing level 5 teaches the first spell and raises spells_learned to 1, and the
			// map plays the menu music rather than the gameplay music.
			Assert.Equal("Sand Clock", TextAt("Spell Dialog(Clone)/Name"));
			Assert.Contains("spell dialog: spell_sandclock", player.Show());
			Assert.Equal(1, PlayerPrefs.GetInt("spells_learned", 0));
			Assert.True(MusicPlayer.Instance.menuPlayer.isPlaying);
			Assert.False(MusicPlayer.Instance.gamePlayer.isPlaying);
			Harness.Click(player, "Spell Dialog(Clone)/OK");

			FinishLevel(player, 12, 2);
			// Level 12 gives a hat and reports an achievement.
			Assert.Contains("hat dialog: hat_wraith", player.Show());
			Assert.True(Social.ReportedAchievements.ContainsKey("ACHIEVEMENT_ID_FLORAL_WREATH"));
			Harness.Click(player, "Hat Dialog(Clone)/OK");

			FinishLevel(player, 6, 1);
			Assert.Equal(new[] { "Rate Dialog" }, Dialogs());
			Assert.Equal("13", TextAt("Top Panel/Glows Count"));
			Harness.Click(player, "Rate Dialog(Clone)/Yes");
			Assert.Contains(EngineDriver.OpenedUrls, u => u.StartsWith("market://details?id="));
			player.Wait(0.2f);
			Assert.Empty(Dialogs());

			// A replay of a spell level teaches nothing new.
			FinishLevel(player, 5, 3);
			Assert.Empty(Dialogs());
			Assert.Equal(1, PlayerPrefs.GetInt("spells_learned", 0));
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void P8_BackButtonOrKeyGoesToTheMenu(bool key)
		{
			Player player = OpenMap();
			// Escape and the top panel's back button both lead to the menu.
			if (key) player.Key(KeyCode.Escape);
			else Harness.Click(player, "Top Panel/Back");
			Harness.WaitFor(player, () => EngineDriver.ActiveScene == "menu" && Find("Start Button") != null, 30);
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(1, 0f, 0.79f)]
		[InlineData(40, -6700f, 0f)]
		public void P9_SceneryFollowsTheScrollAndTime(int current, float mapY, float volume)
		{
			Player player = OpenMap(Levels(current));
			Assert.Equal(mapY, Find("Canvas/Map").GetComponent<RectTransform>().anchoredPosition.y, 1);
			// The sky moves a fifth of the map's offset and the trees 1/1.01 of it. With level 40
			// open the map sits at −6700, so the sky is at −1340 and the trees near −6633.7.
			Assert.Equal(mapY / 5f, Find("Sky").GetComponent<RectTransform>().anchoredPosition.y, 1);
			Assert.Equal(mapY / 1.01f, Find("Trees").GetComponent<RectTransform>().anchoredPosition.y, 1);
			// Volume is 0.79 at the top of act 1 and 0 at level 40's scroll position.
			Assert.Equal(volume, Find("Sound").GetComponent<AudioSource>().volume, 2);
			Transform glow = Find("Points/" + current + "/Glow").transform;
			CanvasRenderer light = Find("Light").GetComponent<Image>().canvasRenderer;
			float scale = glow.localScale.x, alpha = light.alpha;
			player.Wait(0.4f);
			// Over 0.4 s the glow's scale changes within 1 to 1.25, and the light's alpha changes
			// within 0 to 1.
			Assert.NotEqual(scale, glow.localScale.x);
			Assert.InRange(glow.localScale.x, 1f, 1.25f);
			Assert.NotEqual(alpha, light.alpha);
			Assert.InRange(light.alpha, 0f, 1f);
			Harness.NoExceptions();
		}

		// ---- rules ----

		[Theory]
		[InlineData(60, 3, "51-100")]
		[InlineData(60, 2, "1-50")]
		[InlineData(101, 2, "51-100")]
		[InlineData(160, 3, "151-200")]
		[InlineData(160, 2, "101-150")]
		[InlineData(260, 3, "251-300")]
		[InlineData(310, 3, "301-350")]
		public void ActIsChosenFromTheLastLevelAndTheStars(int current, int stars, string levels)
		{
			// With three stars the map shows the open level's act. With two it shows the act
			// before it: 60 → 1–50, 101 → 51–100, 160 → 101–150.
			Player player = OpenMap(Levels(current, stars));
			// The trailing comma stops a range from matching a longer one that starts with it.
			Assert.Contains("map: levels " + levels + ",", player.Show());
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(1, 0)]
		[InlineData(6, 1)]
		[InlineData(7, 1)]
		[InlineData(8, 2)]
		public void StartChargesScrollsByTaskType(int level, int charge)
		{
			Player player = OpenMap(Levels(8));
			Harness.Click(player, "Points/" + level + "/Point");
			player.Wait(0.3f);
			Harness.Click(player, ChooseLevel + "Start");
			// Starting from 12 scrolls, level 1 costs nothing, levels 6 and 7 one scroll, and
			// level 8 two.
			Assert.Equal(12 - charge, Scrolls);
			Assert.Equal((12 - charge).ToString(), TextAt("Top Panel/Scrolls Count"));
		}

		[Theory]
		[InlineData(5, 4, 9)]
		[InlineData(10, 8, 12)]
		[InlineData(3, 0.3, 3)]
		[InlineData(14, 5, 14)]
		public void ScrollsComeBackOneAnHourUpToTwelve(int before, double hoursAway, int after)
		{
			// One scroll comes back per full hour away, up to 12. So 5 after 4 h becomes 9, and 10
			// after 8 h becomes 12. Nothing comes back after 0.3 h, and 14, above the cap, stays
			// 14.
			OpenMap(() =>
			{
				PlayerPrefs.SetInt("scrolls_count", before);
				PlayerPrefs.SetString("timestamp", HoursAgo(hoursAway));
			});
			Assert.Equal(after.ToString(), TextAt("Top Panel/Scrolls Count"));
		}

		[Theory]
		[InlineData(1, 24, 2, 3, true)]    // kept: a new gift a day after the last one
		[InlineData(1, 10, 2, 2, false)]   // too early for the next one
		[InlineData(40, 60, 3, 1, true)]   // broken: away too long
		[InlineData(1, 40, 4, 1, true)]    // broken: the last gift was too long ago
		[InlineData(-5, -5, 3, 3, false)]  // clock set back: the visit time is reset, nothing given
		[InlineData(1, -5, 3, 3, false)]   // clock set back: the gift time is reset, nothing given
		public void GiftStreakIsKeptBrokenOrResetByAClockSetBack(double visitHoursAgo, double giftHoursAgo, int dayBefore, int dayAfter, bool gift)
		{
			Player player = OpenMap(() =>
			{
				PlayerPrefs.SetString("timestamp", HoursAgo(visitHoursAgo));
				PlayerPrefs.SetString("gift_timestamp", HoursAgo(giftHoursAgo));
				PlayerPrefs.SetInt("gift_streak_day", dayBefore);
			});
			Assert.Equal(dayAfter, PlayerPrefs.GetInt("gift_streak_day", 1));
			Assert.Contains("gift: " + (gift ? "shown" : "hidden"), player.Show());
			// After the map opens, the visit time is never later than now, even if it was saved in
			// the future.
			Assert.True(DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("timestamp"))) <= DateTime.UtcNow);
			// When only the gift time was in the future, it too is brought back to no later than
			// now.
			if (visitHoursAgo > 0 && giftHoursAgo < 0)
				Assert.True(DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("gift_timestamp"))) <= DateTime.UtcNow);
		}

		[Theory]
		[InlineData(false, "Add Scrolls", "Scrolls Store Dialog(Clone)/Pack 1", 12, 10)]
		[InlineData(true, "Add Scrolls", "Scrolls Store Dialog(Clone)/Pack 1", 15, 10)]
		[InlineData(true, "Add Scrolls", "Scrolls Store Dialog(Clone)/Pack 3", 112, 10)]
		[InlineData(true, "Add Glows", "Hints Store Dialog(Clone)/Pack 2", 12, 20)]
		[InlineData(false, "Add Glows", "Hints Store Dialog(Clone)/Pack 3", 12, 10)]
		public void PaidPackAddsOnlyAnApprovedPurchase(bool approve, string counter, string pack, int scrolls, int glows)
		{
			// ApprovePurchases decides whether purchases are approved, and only approved packs
			// add: scroll pack 1 adds 3, scroll pack 3 adds 100, glow pack 2 adds 10.
			Player player = OpenMap(() => UnityPurchasing.ApprovePurchases = approve);
			Harness.Click(player, counter);
			Harness.Click(player, pack);
			Assert.Equal(scrolls.ToString(), TextAt("Top Panel/Scrolls Count"));
			Assert.Equal(glows.ToString(), TextAt("Top Panel/Glows Count"));
			Assert.Equal(scrolls, Scrolls);
			Assert.Equal(glows, Glows);
		}

		[Theory]
		[InlineData(3, true, false)]
		[InlineData(4, true, true)]
		[InlineData(0, false, true)]
		public void FreePackIsDimmedAfterFourVideosASessionOrWhenNoneIsReady(int watched, bool ready, bool dimmed)
		{
			Player player = OpenMap();
			for (int i = 0; i < watched; i++)
			{
				// Midway, the test leaves to the menu and comes back; the count carries over,
				// because the static is reset only in the constructor.
				if (i == 2)
				{
					Harness.Click(player, "Top Panel/Back");
					StartFromMenu(player);
				}
				Harness.Click(player, "Add Scrolls");
				Harness.Click(player, "Scrolls Store Dialog(Clone)/Free Pack");
				Harness.Click(player, "Free Hints Dialog(Clone)/Yes");
			}
			// Each video adds one scroll.
			Assert.Equal(12 + watched, Scrolls);
			// Readiness is set after the videos are watched, so the third row is dimmed with no
			// video watched at all.
			Advertisement.Ready = ready;
			Harness.Click(player, "Add Glows");
			string screen = player.Show();
			Assert.Contains("free pack: " + (dimmed ? "dimmed" : "available"), screen);
			Assert.Equal(!dimmed, Find("Hints Store Dialog(Clone)/Free Pack").GetComponent<Button>().interactable);
		}

		[Theory]
		[InlineData(5, 3, null, 0, "Spell Dialog")]
		[InlineData(5, 0, null, 0, null)]
		[InlineData(12, 1, null, 0, "Hat Dialog")]
		[InlineData(12, 3, "max_hat_index", 1, null)]
		[InlineData(6, 2, null, 0, "Rate Dialog")]
		[InlineData(17, 1, "rate_offer", 17, null)]
		[InlineData(17, 1, "rate_offer", 6, "Rate Dialog")]
		public void AtMostOneDialogPerVisit(int level, int stars, string savedKey, int savedValue, string dialog)
		{
			// Level 20 is open with three stars on all earlier levels, plus one saved key for rows
			// that give one.
			Player player = OpenMap(Levels(20, 3, () => { if (savedKey != null) PlayerPrefs.SetInt(savedKey, savedValue); }));
			FinishLevel(player, level, stars);
			// A max_hat_index of 1 suppresses the level-12 hat dialog. A rate_offer of 17
			// suppresses the rating on level 17, while a rate_offer of 6 does not.
			Assert.Equal(dialog == null ? new string[0] : new[] { dialog }, Dialogs());
			GamePreloadController.LoadMapScene();
			player.Wait(0.2f);
			Harness.WaitFor(player, () => EngineDriver.ActiveScene == "map", 30);
			player.Wait(1f);
			// A second map load in the same visit shows no dialog.
			Assert.Empty(Dialogs());
			Harness.NoExceptions();
		}
	}
}
