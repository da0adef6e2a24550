/*
 * Checks the game's rules by playing levels through the Play helpers. Each test opens a level,
 * then drags, taps, waits or clicks, and reads back the time bar, mana orb, task progress, lives,
 * bonus cells or saved stars. The inline data carry per-level figures such as time bonuses and
 * limits, bonus-window widths, goals and ad counts. Several tests end with Harness.NoExceptions,
 * which fails if the engine logged an exception during the run.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The rules the game jobs rest on, played through the game.</summary>
	public class GameRulesTests
	{
		// Level 1's first word, MAGIC, lies at row 6 from column 3; the drag starts `from` cells
		// off its first letter and ends `to` cells off its last one.
		[Theory]
		[InlineData(0, 0, true)]
		[InlineData(0, -1, true)]
		[InlineData(1, -1, true)]
		[InlineData(1, 0, true)]
		[InlineData(-1, 0, true)]
		[InlineData(0, -2, false)]
		[InlineData(2, 0, false)]
		public void SelectionOneCellOffTheWordIsRecovered(int from, int to, bool found)
		{
			Player p = Play.Level(1);
			p.Wait(4f);
			Assert.Equal("MAGIC", Play.Target());
			Play.FindTarget(p, from, to);
			// A recovered selection counts the word (1 of 5) and moves the cylinders on to BROOM.
			// A miss leaves both unchanged. Either way, no cell may stay highlighted afterwards.
			Assert.Equal(found ? "1/5" : "0/5", Play.Text("Task Progress"));
			Assert.Equal(found ? "BROOM" : "MAGIC", Play.Target());
			Assert.Equal(0, Play.Highlighted());
			Harness.NoExceptions();
		}

		[Theory]
		[InlineData(4, 0f, 12f, 43f)]
		[InlineData(4, 15f, 12f, 43f)]
		[InlineData(8, 15f, 0f, 186f)]
		public void AFoundWordAddsTimeUpToTheLimitExceptOnFindWordsLevels(int level, float wait, float bonus, float limit)
		{
			Player p = Play.Level(level);
			p.Wait(wait);
			float before = Play.TimePercent();
			Play.FindTarget(p, 0, 0, 0.6f);
			// Level 4 gives a 12 s bonus on a 43 s limit, so with the bar at 60 % the expected
			// value is 60 + 12 / 43 × 100 ≈ 87.9 and the range is 86.9 to 87.9. The 1-point slack
			// covers the drain during the 0.6 s settle, and Min caps the value at 100. Level 8 has
			// no bonus, so its bar must stay within a point of where it was.
			Assert.InRange(Play.TimePercent(), Mathf.Min(100, before + bonus / limit * 100) - 1f, Mathf.Min(100, before + bonus / limit * 100));
		}

		[Fact]
		public void ASpellIsNotCastBeforeTheManaOrbIsFull()
		{
			Player p = Play.Level(26, () => PlayerPrefs.SetInt("spells_learned", 3));
			foreach (Vector2 bonus in Play.BonusCells()) Play.Tap(p, bonus);
			p.Wait(5f);
			float mana = Play.ManaPercent(), time = Play.TimePercent();
			// Tapping bonus letters raises mana short of full, and the 5 s wait drains time below
			// 95. A cast would therefore show as mana dropping and time jumping.
			Assert.True(mana < 100 && time < 95);
			Assert.True(p.Click("Sand Clock"));
			p.Wait(0.6f);
			Assert.Equal(mana, Play.ManaPercent());
			Assert.True(Play.TimePercent() < time);
			Harness.NoExceptions();
		}

		[Fact]
		public void AWordScoresLessTheLongerItTakes()
		{
			// Level 4: 130.6 points over 15.6 words at 9.69 s a word; points = 8.37 × √(9.69 s / t).
			Player p = Play.Level(4);
			Play.FindTarget(p);
			int first = Play.Progress();
			p.Wait(15f);
			Play.FindTarget(p);
			// The first word scores 20. The second is found after the 15 s wait, giving about 8.37
			// × √(9.69 / 15) ≈ 6.7, which the test expects as 6.
			Assert.Equal((20, 6), (first, Play.Progress() - first));
		}

		static float WindowWidth()
		{
			GameObject window = GameObject.Find("Bonus Window");
			// Returns the rounded width of the bonus window, or 0 on levels without one, which is
			// what level 8's rows expect.
			return window == null ? 0 : Mathf.Round(((RectTransform)window.transform).sizeDelta.x);
		}

		[Theory]
		[InlineData(6, 0f, true, 105f, 84f)]
		[InlineData(6, 7f, false, 105f, 105f)]
		[InlineData(7, 0f, true, 132f, 132f)]
		[InlineData(8, 0f, false, 0f, 0f)]
		public void ABonusLetterComesOnlyForAWordFoundInsideTheWindow(int level, float wait, bool bonus, float window, float windowAfter)
		{
			Player p = Play.Level(level);
			Assert.Equal(window, WindowWidth());
			p.Wait(wait);
			Play.FindTarget(p);
			// On level 6, a word found at once yields one bonus letter and narrows the window from
			// 105 to 84. After a 7 s wait there is no letter and the width stays at 105.
			Assert.Equal(bonus ? 1 : 0, Play.BonusCells().Count);
			Assert.Equal(windowAfter, WindowWidth());
		}

		[Fact]
		public void ABonusLetterSitsOnAWordSomeWordsAheadButNotOnItsFirstLetter()
		{
			Player p = Play.Level(26);
			Play.FindTarget(p);
			Vector2 bonus = Assert.Single(Play.BonusCells());
			int words = 0, letter = -1;
			// Finds words until one passes through the bonus cell while it is still on the field,
			// at most 12. The increment runs before the condition stops the loop, so words ends as
			// the number of finds including that word.
			for (; words < 12 && letter < 0; words++)
			{
				string word = Play.Target();
				int[] at = Play.Locate(word);
				for (int k = 0; k < word.Length; k++)
					if (at[0] + at[2] * k == (int)bonus.x && at[1] + at[3] * k == (int)bonus.y && Play.BonusCells().Contains(bonus)) letter = k;
				Play.FindTarget(p);
			}
			Assert.InRange(words, 4, 10);
			Assert.True(letter >= 1);
			Assert.DoesNotContain(bonus, Play.BonusCells());
			// Collecting the letter inside a word fills the orb to 20 %.
			Assert.Equal(20, Play.ManaPercent());
		}

		// Stars: the lives left, or on find-words levels the score's share of the three-star points.
		[Theory]
		[InlineData(4, 0, 0, 0f, 3)]
		[InlineData(4, 3, 1, 0f, 3)]
		[InlineData(4, 1, 1, 0f, 2)]
		[InlineData(8, 0, 0, 0f, 3)]
		[InlineData(8, 0, 0, 6f, 2)]
		public void StarsComeFromLivesOrScoreAndAreSavedOnlyWhenBetter(int level, int saved, int timeOuts, float waitPerWord, int savedAfter)
		{
			Player p = Play.Level(level, () => PlayerPrefs.SetInt(level.ToString(), saved));
			// Each wait lets one word time out and cost a life. The lambda reads i during its own
			// iteration, so with two time-outs the targets are 2 and then 1 lives.
			for (int i = 0; i < timeOuts; i++) Harness.WaitFor(p, () => Play.Lives() == 3 - (i + 1), 50f);
			while (!Play.Shown("Objective Completed(Clone)"))
			{
				p.Wait(waitPerWord);
				Play.FindTarget(p);
			}
			Assert.Equal(savedAfter, PlayerPrefs.GetInt(level.ToString()));
			// The next level is saved as 0, meaning open and unsolved; the -1 default tells that
			// apart from a missing entry.
			Assert.Equal(0, PlayerPrefs.GetInt((level + 1).ToString(), -1));
		}

		[Theory]
		[InlineData(1, "0/5", false, 0f)]
		[InlineData(2, "0/110", true, 0f)]
		[InlineData(3, "0/2", true, 400f)]
		[InlineData(5, "0/11", false, 0f)]
		[InlineData(11, "0/3", true, 135f)]
		[InlineData(51, "0/4", true, 114f)]
		[InlineData(100, "0/30", false, 0f)]
		[InlineData(102, "0/506", true, 147f)]
		public void EachLevelHasItsTaskTypeAndBalanceFigures(int level, string task, bool lives, float window)
		{
			Play.Level(level);
			Assert.Equal(task, Play.Text("Task Progress"));
			// Levels with lives show three and no score; find-words levels show the score instead.
			Assert.Equal(lives ? 3 : 0, Play.Lives());
			Assert.Equal(!lives, Play.Shown("Game Score"));
			Assert.Equal(window, WindowWidth());
		}

		[Theory]
		[InlineData(8, 12, false)]
		[InlineData(4, 131, false)]
		[InlineData(7, 2, true)]
		public void ALevelIsWonWhenItsTaskIsDone(int level, int goal, bool tapBonuses)
		{
			Player p = Play.Level(level);
			while (!Play.Shown("Objective Completed(Clone)"))
			{
				Assert.True(Play.Progress() < goal);
				Play.FindTarget(p);
				if (tapBonuses) foreach (Vector2 bonus in Play.BonusCells()) Play.Tap(p, bonus);
				p.Wait(1f);
			}
			Assert.True(Play.Progress() >= goal);
			// Levels 8 and 7 must stop exactly at their goal, while level 4's progress may pass
			// 131.
			Assert.True(level != 8 && level != 7 || Play.Progress() == goal);
		}

		[Theory]
		[InlineData(1, 0)]
		[InlineData(2, 0)]
		[InlineData(6, 0)]
		[InlineData(17, 0)]
		[InlineData(3, 1)]
		[InlineData(8, 1)]
		public void LeavingALevelShowsAnInterstitialExceptOnAdFreeLevels(int level, int ads)
		{
			Player p = Play.Level(level);
			Assert.True(p.Click("Pause Button"));
			Assert.True(p.Click("Exit"));
			p.Wait(2f);
			Assert.Equal("map", EngineDriver.ActiveScene);
			// Only levels 3 and 8 show an interstitial on exit.
			Assert.Equal(ads, GoogleMobileAds.Api.InterstitialAd.ShowCount);
		}
	}
}
