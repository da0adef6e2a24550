/*
 * Stores star results per level in PlayerPrefs and derives progress from them by scanning levels 1
 * to LEVELS_COUNT: total stars, the highest unlocked level and the highest solved level.
 */
using System;
using UnityEngine;

public class LevelManager : Singleton<LevelManager> {

	public const int LEVELS_COUNT = 1000;
	public const int LEVELS_PER_ACT = 50;

	/// <summary>
	/// Each level's stars sit under its bare number as the key, so level 12 is stored as "12".
	/// </summary>
	private const string LEVEL_STARS_KEY_FORMAT = "{0}";

	public void SetLevelStars (int levelNumber, int stars) {
		string key = string.Format (LEVEL_STARS_KEY_FORMAT, levelNumber);

		PlayerPrefs.SetInt (key, stars);
		PlayerPrefs.Save ();

		Debug.Log ("LevelManager: SetLevelStars for level " + levelNumber + ": " + stars + " stars");
	}

	public int GetTotalStarsCount () {
		int totalStarsCount = 0;
		for (int i = 1; i <= LEVELS_COUNT; i++) {
			int starsCount = GetStarsCount (i);
			if (starsCount > 0) {
				totalStarsCount += starsCount;
			}
		}

		return totalStarsCount;
	}

	public int GetLastAvailableLevel () {
		return GetLastLevelWithStars (0);
	}

	public int GetLastSolvedLevel () {
		return GetLastLevelWithStars (1);
	}

	/// <summary>
	/// Scans downward and returns the first level whose value reaches destStars; 0 accepts any
	/// recorded level, 1 only levels with a star. Returns 1 if none match.
	/// </summary>
	private int GetLastLevelWithStars (int destStars) {
		int lastAvailableLevel = 1; // first level is available by default
		for (int i = LEVELS_COUNT; i > 0; i--) {
			int starsCount = GetStarsCount (i);
			if (starsCount >= destStars) {
				Debug.Log ("MapController: the last level with " + destStars + " stars is " + i);
				lastAvailableLevel = i;
				break;
			}
		}

		return lastAvailableLevel;
	}

	public int GetStarsCount (int levelNumber) {
		String key = string.Format (LEVEL_STARS_KEY_FORMAT, levelNumber);
		// An unrecorded level reads -1, meaning locked, except level 1, which reads 0 so it is
		// always playable.
		int defaultValue = (levelNumber == 1) ? 0 : -1;
		int stars = PlayerPrefs.GetInt (key, defaultValue);

		return stars;
	}

}
