/*
 * Play drives the game on screen as a player would, and GameTests uses it to walk through each
 * gameplay job. Play reads the target word off the cylinder texts, finds it on the 9 × 9 letter
 * grid with Locate, and turns grid cells into screen points with Centre. FindTarget, Tap,
 * BonusCells and the cell counts all depend on the cells Scenes.ShownCells returns. Every helper
 * advances game time through the Player, so the waits and settle times decide what the screen
 * shows when the next assertion reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Analytics;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Tests
{
	/// <summary>Playing a level as a player does: reading the word on the cylinders and the letters on
	/// the field, dragging along the word, tapping bonus letters.</summary>
	public static class Play
	{
		/// <summary>Host start; once the menu has loaded the word list (its start button shows), the
		/// level opens through the preload scene as the map opens it.</summary>
		public static Player Level(int level, Action setup = null, bool debug = false, RuntimePlatform platform = RuntimePlatform.Android)
		{
			Player p = Harness.Start(setup, platform, debug);
			Harness.WaitFor(p, () => Shown("Start Button"), 15f);
			// levelNumber is a static that the game scene reads, so it is set before
			// LoadGameScene. The 3.5 s of game time lets the scene load before the scene check.
			GameController.levelNumber = level;
			GamePreloadController.LoadGameScene();
			p.Wait(3.5f);
			Assert.Equal("game", EngineDriver.ActiveScene);
			return p;
		}

		public static string Text(string path)
		{
			// Several active objects can end with the same path, such as an old and a new dialog
			// clone; LastOrDefault takes the last in scene order. Returns null when nothing
			// matches.
			GameObject go = EngineDriver.SceneObjects().LastOrDefault(g => g.activeInHierarchy && Player.PathOf(g).EndsWith(path));
			return go == null ? null : ScreenPrint.TextOf(go);
		}

		public static bool Shown(string name) { return GameObject.Find(name) != null; }

		/// <summary>As a player reaches a level: menu start, the level's point on the map, Start.
		/// The saved game has the earlier levels solved with three stars. A menu wait, when given,
		/// runs that long in the menu (its random numbers run on) instead of until its start button
		/// shows.</summary>
		public static Player FromMap(int level, Action setup = null, float menuWait = 0)
		{
			Player p = Harness.Start(() =>
			{
				// Earlier levels get three stars and this one gets 0, making it the open level
				// whose map point can be clicked. A caller's setup runs afterwards and can
				// override these values.
				for (int i = 1; i < level; i++) PlayerPrefs.SetInt(i.ToString(), 3);
				PlayerPrefs.SetInt(level.ToString(), 0);
				if (setup != null) setup();
			});
			if (menuWait > 0) p.Wait(menuWait);
			Harness.WaitFor(p, () => Shown("Start Button"), 15f);
			Assert.True(p.Click("Start Button"));
			p.Wait(3f);
			// Map points are clicked by a path such as "7/Point".
			Assert.True(p.Click(level + "/Point"));
			p.Wait(1f);
			Assert.True(p.Click("Start"));
			p.Wait(4f);
			Assert.Equal("game", EngineDriver.ActiveScene);
			return p;
		}

		/// <summary>Runs frames and returns the scenes passed through.</summary>
		public static List<string> ScenesDuring(Player p, float seconds)
		{
			List<string> scenes = new List<string> { EngineDriver.ActiveScene };
			// Steps one frame at a time and appends a scene only when it differs from the last one
			// recorded. The first entry is the scene before any frame runs.
			for (float t = 0; t < seconds; t += EngineDriver.FrameTime)
			{
				p.Wait(EngineDriver.FrameTime);
				if (scenes.Last() != EngineDriver.ActiveScene) scenes.Add(EngineDriver.ActiveScene);
			}
			return scenes;
		}

		/// <summary>Finds words (tapping the bonus letters that turn up when asked) until the
		/// objective-completed effect shows; returns the words found.</summary>
		public static int PlayToVictory(Player p, bool tapBonuses = false, int max = 40)
		{
			int words = 0;
			// words counts FindTarget calls. The loop stops at max without failing, and the
			// assertion then reports the screen dump if the objective never showed.
			for (; words < max && !Shown("Objective Completed(Clone)"); words++)
			{
				FindTarget(p);
				if (tapBonuses) foreach (Vector2 bonus in BonusCells()) Tap(p, bonus);
			}
			Assert.True(Shown("Objective Completed(Clone)"), p.Show());
			return words;
		}

		/// <summary>The word on the cylinders' front faces.</summary>
		public static string Target()
		{
			// Joins the front letter of every cylinder in the order FindObjectsOfType returns
			// them. G4 expects an empty result after the bonus level's last word.
			return string.Concat(UnityEngine.Object.FindObjectsOfType<CylinderSixEdgedText>().Select(c => c.letter1.text));
		}

		/// <summary>
		/// Rows come first: ShownCells()[r][c].
		/// </summary>
		static LetterHolder Cell(int c, int r) { return Scenes.ShownCells()[r][c]; }
		public static char Letter(int c, int r) { return Cell(c, r).letter.text[0]; }

		public static Vector2 Centre(int c, int r)
		{
			RectTransform t = (RectTransform)Cell(c, r).transform;
			// Adds half the cell's size to its transform position to get the point that drags and
			// taps aim at.
			return new Vector2(t.position.x + t.sizeDelta.x / 2, t.position.y + t.sizeDelta.y / 2);
		}

		/// <summary>
		/// Step per direction index: right is +1 column, left −1 column, up +1 row, down −1 row.
		/// DirectionNames follows the same order.
		/// </summary>
		static readonly int[][] Directions = { new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } };
		public static readonly string[] DirectionNames = { "right", "left", "up", "down" };

		/// <summary>Where the word reads on the field: first cell, step and direction index.</summary>
		public static int[] Locate(string word)
		{
			// Tries every cell of the 9 × 9 grid in all four directions, ending a run at the grid
			// edge or the first wrong letter. The first full match wins in row, column, direction
			// order and is returned as {column, row, dx, dy, direction}. Returns null when the
			// word is nowhere on the field.
			for (int r = 0; r < 9; r++)
				for (int c = 0; c < 9; c++)
					for (int d = 0; d < 4; d++)
					{
						int k = 0;
						for (; k < word.Length; k++)
						{
							int x = c + Directions[d][0] * k, y = r + Directions[d][1] * k;
							if (x < 0 || x > 8 || y < 0 || y > 8 || Letter(x, y) != word[k]) break;
						}
						if (k == word.Length) return new[] { c, r, Directions[d][0], Directions[d][1], d };
					}
			return null;
		}

		/// <summary>Drags along the word on the cylinders, from its first letter (moved by `from`
		/// cells along the word) to its last (moved by `to`), then lets the field settle. Returns the
		/// direction the word reads in.</summary>
		public static string FindTarget(Player p, int from = 0, int to = 0, float settle = 1.8f)
		{
			string word = Target();
			int[] at = Locate(word);
			Assert.True(at != null, "'" + word + "' is not on the field:\n" + p.Show());
			int n = word.Length - 1;
			// Example: MAGIC at column 3, row 6 reading right gives n = 4. With from = 1 and to =
			// −1, the drag runs from cell (4, 6) to (6, 6), one cell inside each end.
			Vector2 a = Centre(at[0] + at[2] * from, at[1] + at[3] * from), b = Centre(at[0] + at[2] * (n + to), at[1] + at[3] * (n + to));
			p.Drag(a.x, a.y, b.x, b.y);
			// The settle wait gives the field time to replace the word before the next read.
			// Callers pass a shorter value where time drain matters.
			p.Wait(settle);
			return DirectionNames[at[4]];
		}

		public static List<Vector2> BonusCells()
		{
			List<Vector2> cells = new List<Vector2>();
			LetterHolder[][] grid = Scenes.ShownCells();
			for (int r = 0; r < 9; r++)
				for (int c = 0; c < 9; c++)
					if (grid[r][c].bonus.gameObject.activeSelf) cells.Add(new Vector2(c, r));
			return cells;
		}

		/// <summary>Cells drawn in the selection colour (selected, or lit by a hint).</summary>
		public static int Highlighted() { return Count(h => ((Color32)h.letter.color).r == 0xf5 && ((Color32)h.letter.color).g == 0x64); }
		/// <summary>
		/// Counts cells whose glow object is active; G3 expects one per letter of the timed-out
		/// word.
		/// </summary>
		public static int Glowing() { return Count(h => h.glow.gameObject.activeSelf); }
		/// <summary>
		/// Flattens the rows and counts the cells the predicate accepts.
		/// </summary>
		static int Count(Func<LetterHolder, bool> which) { return Scenes.ShownCells().SelectMany(row => row).Count(which); }

		public static void Tap(Player p, Vector2 cell)
		{
			Vector2 at = Centre((int)cell.x, (int)cell.y);
			p.Tap(at.x, at.y);
			// Each tap is followed by 0.3 s of game time before the caller reads the field.
			p.Wait(0.3f);
		}

		/// <summary>Finds words quickly and taps each bonus letter that turns up, until the mana orb
		/// is full.</summary>
		public static void FillManaOrb(Player p)
		{
			// Finds at most 12 words; the Equal below fails if bonus letters have not filled the
			// orb by then.
			for (int i = 0; i < 12 && ManaPercent() < 100; i++)
			{
				FindTarget(p);
				foreach (Vector2 bonus in BonusCells()) Tap(p, bonus);
			}
			Assert.Equal(100, ManaPercent());
		}

		public static float ManaPercent()
		{
			// Reads the orb's fill as its height over 160, as a rounded percentage: a height of 32
			// reads 20.
			return Mathf.Round(((RectTransform)GameObject.Find("Mana").transform).sizeDelta.y / 160f * 100);
		}

		/// <summary>
		/// Reads the value of the Time Bar's ProgressBar, which the tests compare on a 0–100 scale.
		/// </summary>
		public static float TimePercent() { return GameObject.Find("Time Bar").GetComponent<ProgressBar>().GetValue(); }

		/// <summary>
		/// Counts the life icons that are shown, so it returns 0 on levels without lives.
		/// </summary>
		public static int Lives() { return new[] { "Life 1", "Life 2", "Life 3" }.Count(Shown); }

		/// <summary>The first number of the task progress ("found/goal").</summary>
		public static int Progress() { return int.Parse(Text("Task Progress").Split('/')[0]); }

	}

	/// <summary>
	/// Covers gameplay jobs G1–G12 and one gradient check; each test starts the host afresh.
	/// </summary>
	public class GameTests
	{
		[Theory]
		[InlineData(8, "0/12", false)]
		[InlineData(6, "0/151", true)]
		[InlineData(7, "0/2", true)]
		public void G1_LevelStartsWithItsTask(int level, string task, bool lives)
		{
			// With spells_learned set to 2, lives levels show two spells and find-words levels
			// show none.
			Player p = Play.FromMap(level, () => PlayerPrefs.SetInt("spells_learned", 2));
			Assert.Equal(level.ToString(), Play.Text("Level Number"));
			Assert.Equal(task, Play.Text("Task Progress"));
			Assert.Equal(lives ? 3 : 0, Play.Lives());
			Assert.Equal(!lives, Play.Shown("Game Score"));
			Assert.NotNull(Play.Locate(Play.Target()));
			string screen = p.Show();
			Assert.Contains("spells shown: " + (lives ? "Sand Clock, Frost" : "none"), screen);
			Assert.Contains("scroll: full lives", screen);
			Assert.Equal("10", Play.Text("Glows Count"));
			Harness.NoExceptions();
		}

		[Fact]
		public void G2_DraggingAlongAWordInEachDirectionFindsIt()
		{
			Player p = Play.Level(8);
			HashSet<string> directions = new HashSet<string>();
			// Level 8 needs 12 words, so finding at most 11 keeps the level open while trying all
			// four directions. Each find must raise the count by one and change the target.
			for (int found = 1; found <= 11 && directions.Count < 4; found++)
			{
				string word = Play.Target();
				directions.Add(Play.FindTarget(p));
				Assert.Equal(found + "/12", Play.Text("Task Progress"));
				Assert.NotEqual(word, Play.Target());
			}
			Assert.Equal(4, directions.Count);
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(4, false, 2)]
		[InlineData(7, false, 2)]
		[InlineData(6, true, 3)]
		public void G3_TimeOutCostsALifeUnlessABonusLetterBuysTime(int level, bool bonusOnField, int lives)
		{
			Player p = Play.Level(level);
			if (bonusOnField) Play.FindTarget(p);
			Assert.Equal(bonusOnField ? 1 : 0, Play.BonusCells().Count);
			string word = Play.Target();
			// Without a bonus, the wait ends at the first lost life. With one, it ends when the
			// bonus letter leaves the field, and lives must still be three.
			Harness.WaitFor(p, () => bonusOnField ? Play.BonusCells().Count == 0 : Play.Lives() < 3, 48f);
			Assert.Equal(lives, Play.Lives());
			if (bonusOnField)
			{
				p.Wait(0.6f);
				Assert.InRange(Play.TimePercent(), 12, 15);
				Harness.NoExceptions();
				return;
			}
			// After a time-out, every letter of the missed word glows before the field moves on.
			Assert.Equal(word.Length, Play.Glowing());
			p.Wait(1.3f);
			Assert.Contains("fire on the time bar", p.Show());
			p.Wait(0.7f);
			Assert.DoesNotContain("scroll: full lives", p.Show());
			// The rope glow flashes on after the parts have faded.
			Assert.True(Play.Shown("Ropes Glow"));
			Assert.NotEqual(word, Play.Target());
			// Once the new word is up, the time bar is back above 95.
			Assert.True(Play.TimePercent() > 95);
			Harness.NoExceptions();
		}

		[Fact]
		public void G4_BonusLettersCollectedByTapAndInsideAWordWinTheBonusLevel()
		{
			// After a shorter word the next one, BLUEBERRY, would turn up on the blank cylinders.
			Player p = Play.FromMap(7, null, 15f);
			Play.FindTarget(p);
			Vector2 bonus = Assert.Single(Play.BonusCells());
			Play.Tap(p, bonus);
			Assert.Equal("1/2", Play.Text("Task Progress"));
			// Tapping the bonus letter counts as one of two and adds 20 % mana. The second comes
			// from a bonus letter inside a found word, which raises mana to 40.
			Assert.Equal(20, Play.ManaPercent());
			Assert.Empty(Play.BonusCells());
			for (int i = 0; i < 20 && Play.Text("Task Progress") == "1/2"; i++) Play.FindTarget(p);
			Assert.Equal("2/2", Play.Text("Task Progress"));
			Assert.Equal("", Play.Target());
			Assert.Equal(40, Play.ManaPercent());
			p.Wait(1f);
			Assert.Contains("objective completed effect", p.Show());
			int bonuses = Play.BonusCells().Count;
			Harness.WaitFor(p, () => Play.ManaPercent() == 0, 5f);
			p.Wait(1f);
			// After the objective is met, the orb drains to 0 and two more bonus letters appear on
			// the field.
			Assert.Equal(bonuses + 2, Play.BonusCells().Count);
			Harness.WaitFor(p, () => Play.Shown("Victory Dialog(Clone)"), 20f);
			Assert.Contains("victory dialog stars: 3", p.Show());
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData("Sand Clock")]
		[InlineData("Frost")]
		[InlineData("Eye")]
		public void G5_AFullManaOrbCastsALearnedSpell(string spell)
		{
			Player p = Play.Level(26, () => PlayerPrefs.SetInt("spells_learned", 3));
			// The orb is filled and time then drains for 5 s, so the bar is below 95 and a refill
			// can show.
			Play.FillManaOrb(p);
			p.Wait(5f);
			float before = Play.TimePercent();
			Assert.True(before < 95);
			string target = Play.Target();
			Assert.True(p.Click(spell));
			// Casting empties the orb at once.
			Assert.Equal(0, Play.ManaPercent());
			p.Wait(0.6f);
			// Sand Clock and Frost refill time above 99 within 0.6 s. Eye leaves time alone and
			// instead highlights every letter of the target word.
			Assert.Equal(spell != "Eye", Play.TimePercent() > 99);
			p.Wait(2f);
			if (spell == "Eye") Assert.Equal(target.Length, Play.Highlighted());
			if (spell == "Frost")
			{
				Assert.Contains("frost on the time bar", p.Show());
				// Frost holds the bar at 100 through 25 s, then ends within the next 5 s, after
				// which time drains again.
				p.Wait(25f);
				Assert.Equal(100, Play.TimePercent());
				p.Wait(5f);
				Assert.DoesNotContain("frost on the time bar", p.Show());
				Assert.True(Play.TimePercent() < 100);
			}
			Assert.Contains(Analytics.LoggedEvents, e => e.eventName == "spell");
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(10, "1/12", "9")]
		[InlineData(0, "0/12", "0")]
		public void G6_TheJarSendsAGlowWormToSolveTheWord(int glows, string progress, string glowsLeft)
		{
			// With no glow-worms the jar does nothing: progress stays 0/12, the count stays 0 and
			// the word is unchanged.
			Player p = Play.Level(8, () => PlayerPrefs.SetInt("glows_count", glows));
			string word = Play.Target();
			Assert.True(p.Click("Jar"));
			p.Wait(2.5f);
			Assert.Equal(progress, Play.Text("Task Progress"));
			Assert.Equal(glowsLeft, Play.Text("Glows Count"));
			Assert.Equal(glows > 0, word != Play.Target());
			Harness.NoExceptions();
		}

		[Fact]
		public void G6_LevelTwoTeachesTheJarWhenTimeRunsLow()
		{
			Player p = Play.Level(2);
			// Ten seconds in, level 2's tutorial points to the jar and holds the timer until the
			// jar is used.
			p.Wait(10f);
			Assert.StartsWith("Stuck? Tap the jar", Play.Text("Tutorial/Message"));
			float held = Play.TimePercent();
			p.Wait(3f);
			Assert.Equal(held, Play.TimePercent());
			Assert.True(p.Click("Jar"));
			p.Wait(2.5f);
			Assert.StartsWith("The glow-worm found the word!", Play.Text("Tutorial/Message"));
			Assert.Equal("9", Play.Text("Glows Count"));
			Assert.NotEqual("0", Play.Text("Task Progress").Split('/')[0]);
			p.Wait(2f);
			Assert.True(Play.TimePercent() < 100);
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(4, "Score 131 points", 1, 0)]
		[InlineData(6, "Score 151 points", 0, 0)]
		[InlineData(6, "Score 151 points", 0, 1)]
		public void G7_VictoryShowsTheStarsSavesThemAndGoesToTheMap(int level, string task, int ads, int timeOuts)
		{
			Player p = Play.Level(level, () => PlayerPrefs.SetInt(level.ToString(), 0));
			// A life lost at a time-out comes back from three bonus layers after the win.
			if (timeOuts > 0) Harness.WaitFor(p, () => Play.Lives() == 2, 50f);
			// Bonus letters are tapped only in the time-out row, where they bring the lost life
			// back.
			Play.PlayToVictory(p, timeOuts > 0);
			Assert.Equal(3 - timeOuts, Play.Lives());
			p.Wait(10f);
			Assert.Equal("Level " + level, Play.Text("Victory Dialog(Clone)/Title"));
			Assert.Equal(task, Play.Text("Victory Dialog(Clone)/Task"));
			Assert.Contains("victory dialog stars: 3", p.Show());
			Assert.Equal(3, PlayerPrefs.GetInt(level.ToString()));
			// Winning saves three stars and opens the next level with 0.
			Assert.Equal(0, PlayerPrefs.GetInt((level + 1).ToString(), -1));
			Assert.True(p.Click("Continue"));
			List<string> scenes = Play.ScenesDuring(p, 2f);
			Assert.Equal("map", scenes.Last());
			Assert.Equal(ads, GoogleMobileAds.Api.InterstitialAd.ShowCount);
			// An interstitial, shown here only after level 4, sends the return through the game
			// preload scene; without one the map loads directly.
			Assert.Equal(ads == 1, scenes.Contains("game preload"));
			Harness.NoExceptions();
		}

		[Fact]
		public void G8_DefeatShowsTheLoseDialogAndContinueGoesToTheMap()
		{
			Player p = Play.Level(8);
			// 190 s is past the 186 s limit that the rules tests give level 8, so the level is
			// lost.
			p.Wait(190f);
			Assert.Equal("Level 8", Play.Text("Lose Dialog(Clone)/Title"));
			Assert.Equal("Find 12 words", Play.Text("Lose Dialog(Clone)/Task"));
			Assert.True(p.Click("Continue"));
			// A second tap while the dialog fades out does nothing more.
			p.Click("Continue");
			// The exact scene list allows a single pass through preload to the map, with one
			// interstitial.
			Assert.Equal(new[] { "game", "game preload", "map" }, Play.ScenesDuring(p, 4f));
			Assert.Equal(1, GoogleMobileAds.Api.InterstitialAd.ShowCount);
			Harness.NoExceptions();
		}

		[Fact]
		public void G9_PauseHoldsTheTimerUntilResumedOrExited()
		{
			Player p = Play.Level(8);
			// The camera blur must be on exactly while the pause dialog is up.
			Blur blur = Camera.main.GetComponent<Blur>();
			Assert.True(p.Click("Pause Button"));
			Assert.Contains("pause dialog", p.Show());
			Assert.True(blur.enabled);
			float held = Play.TimePercent();
			p.Wait(3f);
			Assert.Equal(held, Play.TimePercent());
			Assert.True(p.Click("Continue"));
			Assert.DoesNotContain("pause dialog", p.Show());
			Assert.False(blur.enabled);
			p.Wait(3f);
			Assert.True(Play.TimePercent() < held);
			// Escape toggles the dialog. An app pause opens it, and tapping its background closes
			// it.
			p.Key(KeyCode.Escape);
			Assert.Contains("pause dialog", p.Show());
			p.Key(KeyCode.Escape);
			Assert.DoesNotContain("pause dialog", p.Show());
			p.Pause(true);
			Assert.Contains("pause dialog", p.Show());
			Assert.True(p.Click("Background"));
			Assert.DoesNotContain("pause dialog", p.Show());
			Assert.True(p.Click("Pause Button"));
			Assert.True(p.Click("Exit"));
			p.Wait(2f);
			Assert.Equal("map", EngineDriver.ActiveScene);
			Harness.NoExceptions();
		}

		[Fact]
		public void G10_LevelOneGuidesThroughItsFiveWords()
		{
			Player p = Play.Level(1, () => PlayerPrefs.SetInt("1", 0));
			p.Wait(1f);
			Assert.StartsWith("Welcome!", Play.Text("Tutorial/Message"));
			p.Wait(3f);
			Assert.StartsWith("Swipe your finger", Play.Text("Tutorial/Message"));
			string[] words = { "MAGIC", "BROOM", "POTION", "SPELL", "WAND" };
			// Lists the tutorial text expected after each of the first four words; the last two
			// share the vertical-word hint.
			string[] messages = { "Swipe your finger", "Well done!", "Words can also run from top to bottom", "Words can also run from top to bottom" };
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(words[i], Play.Target());
				Play.FindTarget(p);
				Assert.StartsWith(messages[i], Play.Text("Tutorial/Message"));
			}
			Assert.Equal("WAND", Play.Target());
			Play.FindTarget(p);
			// The fifth word wins the level, and the 10 s wait brings up the victory dialog.
			p.Wait(10f);
			Assert.Contains("victory dialog stars: 3", p.Show());
			Assert.Equal(3, PlayerPrefs.GetInt("1"));
			Assert.Equal(0, PlayerPrefs.GetInt("2", -1));
			Harness.NoExceptions();
		}

		[Fact]
		public void G10_LevelThreeTeachesBonusLetters()
		{
			Player p = Play.Level(3);
			Assert.StartsWith("Be quick!", Play.Text("Tutorial/Message"));
			Play.FindTarget(p);
			Vector2 bonus = Assert.Single(Play.BonusCells());
			Assert.StartsWith("A bonus letter!", Play.Text("Tutorial/Message"));
			float held = Play.TimePercent();
			p.Wait(3f);
			// The bonus-letter tutorial holds the timer until the letter is tapped.
			Assert.Equal(held, Play.TimePercent());
			Play.Tap(p, bonus);
			Assert.StartsWith("Great! Bonus letters", Play.Text("Tutorial/Message"));
			Assert.Equal("1/2", Play.Text("Task Progress"));
			p.Wait(2f);
			Assert.True(Play.TimePercent() < held);
			Play.FindTarget(p);
			Play.FindTarget(p);
			Assert.StartsWith("Be quick!", Play.Text("Tutorial/Message"));
			Harness.NoExceptions();
		}

		[Fact]
		public void G10_LevelFiveShowsABackwardWord()
		{
			Player p = Play.Level(5);
			Assert.StartsWith("From now on words can also be written backwards", Play.Text("Tutorial/Message"));
			string word = Play.Target();
			Assert.Equal(9, word.Length);
			p.Wait(10f);
			// After 10 s the backward word's nine letters are lit as a hint, and the word reads to
			// the left.
			Assert.Equal(9, Play.Highlighted());
			Assert.Equal("left", Play.FindTarget(p));
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(false, RuntimePlatform.Android, true, true)]
		[InlineData(false, RuntimePlatform.IPhonePlayer, true, false)]
		[InlineData(true, RuntimePlatform.Android, false, false)]
		public void G11_ReleaseBuildsLogGameEvents(bool debug, RuntimePlatform platform, bool unity, bool google)
		{
			// An Android release build logs to both analytics services, an iPhone release logs
			// only to Unity Analytics, and a debug build logs to neither.
			Player p = Play.Level(4, null, debug, platform);
			Play.PlayToVictory(p);
			Assert.Equal(unity, Analytics.LoggedEvents.Any(e => e.eventName == "game" && (int)e.eventData["start"] == 4));
			Assert.Equal(google, GoogleAnalyticsV4.LoggedEvents.Any(e => e.action == "game" && e.label == "start"));
			foreach (string key in new[] { "total_4", "average_4" })
				Assert.Equal(unity, Analytics.LoggedEvents.Any(e => e.eventName == "balance" && e.eventData.ContainsKey(key)));
			Harness.NoExceptions();
		}

		[Fact]
		public void G12_DebugButtonsRestartTheLevelAndLeaveForTheMap()
		{
			Player p = Play.Level(8);
			Play.FindTarget(p);
			Assert.Equal("1/12", Play.Text("Task Progress"));
			p.Wait(5f);
			Assert.True(p.Click("Debug Restart"));
			p.Wait(3.5f);
			Assert.Equal("game", EngineDriver.ActiveScene);
			Assert.Equal("0/12", Play.Text("Task Progress"));
			Play.FindTarget(p);
			Assert.Equal("1/12", Play.Text("Task Progress"));
			Assert.True(p.Click("Debug Map"));
			// Debug Map switches scenes with no frames run in between.
			Assert.Equal("map", EngineDriver.ActiveScene);
			Harness.NoExceptions();
		}

		[Fact]
		public void L1_GradientColoursVerticesFromBottomToTop()
		{
			Play.Level(8);
			Gradient gradient = UnityEngine.Object.FindObjectOfType<Gradient>();
			gradient.bottomColor = new Color32(0, 0, 0, 255);
			gradient.topColor = new Color32(200, 100, 50, 255);
			UnityEngine.UI.VertexHelper mesh = new UnityEngine.UI.VertexHelper();
			// Builds two quads of white vertices, at heights 0–50 and 50–100.
			foreach (float y in new[] { 0f, 50f, 50f, 0f, 50f, 100f, 100f, 50f })
				mesh.AddVert(new UnityEngine.UI.UIVertex { position = new Vector3(0, y, 0), color = new Color32(255, 255, 255, 255) });
			gradient.ModifyMesh(mesh);
			UnityEngine.UI.UIVertex v = new UnityEngine.UI.UIVertex();
			byte[] reds = new byte[8];
			for (int i = 0; i < 8; i++) { mesh.PopulateUIVertex(ref v, i); reds[i] = v.color.r; }
			// Red runs from the bottom colour at the mesh's lowest y to the top colour at its
			// highest. So y = 50 is halfway: 0 + (200 − 0) × 0.5 = 100.
			Assert.Equal(new byte[] { 0, 100, 100, 0, 100, 200, 200, 100 }, reds);
		}
	}
}
