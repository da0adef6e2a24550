using UnityEngine;
using SmartLocalization;

public class LevelTaskManager : Singleton<LevelTaskManager> {

	// bonus multipliers
	public const int ADDITIONAL_TIME_PER_BONUS = 6;
	public const float BONUS_WORD_SCORE_MULTIPLIER = 1.0f;

	// balance system
	// first level will be with bonus to show newcomers how these letters works
	public const int FIRST_LEVEL_WITH_BONUS_LETTERS = 3;
	// these constants defines how hard time to find words. now
	// it changes from 15 to more time limit
	private int[] WORDS_TO_FIND_END_TIME_LIMIT_PER_ACT;
	private int[] WORDS_TO_FIND_START_TIME_LIMIT_PER_ACT;

	// defines how many words player must find to win in find_words level
	private int[] WORDS_TO_FIND_START_COUNT_PER_ACT;
	private int[] WORDS_TO_FIND_END_COUNT_PER_ACT;

	// for score par 5 stars
	private int[] SCORE_POINTS_MIN_TIME;
	private int[] SCORE_POINTS_MAX_TIME;

	// how much time will be added after word found
	private int[] TIME_BONUS_AFTER_WORD_FOUND_MAX;
	private int[] TIME_BONUS_AFTER_WORD_FOUND_MIN;

	// how many bonus letters to earn for level
	private int[] BONUS_LETTERS_TO_EARN_MIN;
	private int[] BONUS_LETTERS_TO_EARN_MAX;
	// time for 1-word mode (all bonus letters are word_end) - more time needed
	// because word greater than 3 letters is in fact two words and this task could be unreachable otherwise
	// here we set time for min and max word length (we have only 3 word lengths - min, 3-letters and max) - time for 3-letters words
	// is a interpolation between them
	private float[] BONUS_LETTERS_TO_EARN_PURPLE_TIME_MIN;
	private float[] BONUS_LETTERS_TO_EARN_PURPLE_TIME_MAX;

	// for level score par
	private int[] SCORE_GOAL_START;
	private int[] SCORE_GOAL_END;
	private int[] SCORE_GOAL_TARGET_WORDS_START;
	private int[] SCORE_GOAL_TARGET_WORDS_END;
	private float[] SCORE_GOAL_PERFECT_TIME_PER_WORD_START;
	private float[] SCORE_GOAL_PERFECT_TIME_PER_WORD_END;

	public enum TaskType {
		SCORE, WORDS, BONUS
	}

	void Awake () {
		// Each array holds 10 entries, one per act, covering levels 1 to 500; later levels reuse
		// the last entry.
		WORDS_TO_FIND_START_TIME_LIMIT_PER_ACT = new int [] { 180, 180, 200, 180, 200, 200, 135, 130, 130, 130 }; 
		WORDS_TO_FIND_START_COUNT_PER_ACT = new int [] { 10, 15, 20, 20, 20, 22, 22, 25, 25, 25 };
		// these are only last words from all 50 task types (50_words, 50_score, 50_bonus etc)
		WORDS_TO_FIND_END_TIME_LIMIT_PER_ACT = new int [] { 220, 240, 320, 310, 310, 310, 310, 310, 310, 310 };
		WORDS_TO_FIND_END_COUNT_PER_ACT = new int [] { 25, 30, 35, 40, 40, 40, 40, 40, 40, 40 };
		// par 3 stars
		SCORE_POINTS_MAX_TIME = new int [] { 45, 35, 30, 27, 25, 25, 20, 20, 20, 20 };
		SCORE_POINTS_MIN_TIME = new int [] { 14, 12, 10, 9, 9, 9, 9, 8, 8, 8 };
		// - time bonus after word found
		TIME_BONUS_AFTER_WORD_FOUND_MAX= new int [] { 12, 10, 9, 9, 9, 8, 8, 8, 8, 8 };
		TIME_BONUS_AFTER_WORD_FOUND_MIN = new int [] { 7, 6, 6, 6, 5, 5, 5, 5, 5, 5 };
		// bonus letters to earn
		BONUS_LETTERS_TO_EARN_MIN = new int [] { 2, 4, 5, 6, 6, 6, 6, 6, 7, 8 };
		BONUS_LETTERS_TO_EARN_MAX = new int [] { 6, 7, 8, 8, 8, 8, 8, 8, 8, 8 };
		// show warning when word purple time runs out
		BONUS_LETTERS_TO_EARN_PURPLE_TIME_MIN = new float [] { 7.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f };
		BONUS_LETTERS_TO_EARN_PURPLE_TIME_MAX = new float [] { 4.9f, 4.8f, 4.7f, 4.6f, 4.5f, 4.5f, 4.4f, 4.4f, 4.3f, 4.3f };
		// score goal //
		SCORE_GOAL_START = new int [] { 100, 300, 500, 700, 900, 1000, 1200, 1300, 1500, 2000 };
		SCORE_GOAL_END = new int [] { 600, 600, 800, 1000, 1200, 1400, 1500, 1700, 2000, 2500 };
		SCORE_GOAL_TARGET_WORDS_START = new int [] { 15, 20, 25, 30, 30, 30, 30, 30, 30, 30 };
		SCORE_GOAL_TARGET_WORDS_END = new int [] { 25, 30, 35, 35, 35, 35, 35, 35, 35, 35 };
		SCORE_GOAL_PERFECT_TIME_PER_WORD_START = new float [] { 10.0f, 7.0f, 6.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f, 5.0f };
		SCORE_GOAL_PERFECT_TIME_PER_WORD_END = new float [] { 5.0f, 5.0f, 5.0f, 4.0f, 4.0f, 4.0f, 4.0f, 4.0f, 4.0f, 4.0f };
	}

	// common functions // - общие функции - //

	public int GetFrostTime () {
		return 30;
	}

	public int GetMaxManaValue () {
		return 5;
	}

	public float GetBonusAreaTime (int levelNumber, int activeBonuses, int totalBonuses) {
		// in level 3 bonus_level show highlight purple part this way: this two parts
		// needs 50% of level time each
		if (levelNumber == FIRST_LEVEL_WITH_BONUS_LETTERS && totalBonuses == 0 && activeBonuses == 0) {
			float time = (float) GetTimeLimitForScorePointsTask (levelNumber) * 1.0f / 2.0f;
			return time;
		}

		// show warning for word purple time
		if (GetTaskType (levelNumber) == TaskType.BONUS) {
			// some bonuses are for words longer than one word length - so the time
			// for such words should have been adjusted accordingly
			float ret = GetValueByLevel (levelNumber, BONUS_LETTERS_TO_EARN_PURPLE_TIME_MIN, BONUS_LETTERS_TO_EARN_PURPLE_TIME_MAX);
			return ret;
		}

		// normal levels (score, words)
		float bonusAreaTime;
		// Levels before 5 use 5.0; from level 5 on the base is 5.5.
		if (levelNumber < FIRST_LEVEL_WITH_TWO_WORD_LENGTHS) {
			bonusAreaTime = 5.0f;
		} else {
			bonusAreaTime = BONUS_AREA_TIME_WITH_BACKWARD_WORDS;
		}
		// Each active bonus shortens the area time; with the 5.5 base, two bonuses give 5.5 * 0.6
		// = 3.3, and four or more set a flat 0.2.
		switch (activeBonuses) {
		case 0:
			break;
		case 1:
			bonusAreaTime *= 0.8f;
			break;
		case 2:
			bonusAreaTime *= 0.6f;
			break;
		case 3:
			bonusAreaTime *= 0.4f;
			break;
		default:
			bonusAreaTime = 0.2f;
			break;
		}

		return bonusAreaTime;
	}
	
	// ScoreTaskManager part
	private const float BONUS_AREA_TIME_WITH_BACKWARD_WORDS = 5.5f;
	private const float BONUS_AREA_TIME_WITHOUT_BACKWARD_WORDS = 5.0f;
	
	public const int FIRST_LEVEL_WITH_TWO_WORD_LENGTHS = 5;

	public int CalculateScoreForWord (float wordFoundInTime, int levelNumber) {
		if (levelNumber == 1) {
			// tutorial level - score not used
			return 1;
		}

		float targetNumWords = GetValueByLevel (levelNumber, SCORE_GOAL_TARGET_WORDS_START, SCORE_GOAL_TARGET_WORDS_END);
		float scoreGoal = GetValueByLevel (levelNumber, SCORE_GOAL_START, SCORE_GOAL_END);
		// Level 2 gives scoreGoal 110 over about 15 target words, so about 7.3 points per word.
		float perfectScorePerWord = scoreGoal / targetNumWords;
		float perfectTimePerWord = GetValueByLevel (levelNumber, SCORE_GOAL_PERFECT_TIME_PER_WORD_START, SCORE_GOAL_PERFECT_TIME_PER_WORD_END);
		// How super fast player has to find words to get the max amount of score per word? This method calculates the multiplier for perfectScorePerWord
		// for gameplay balance.
		float gameplayCoeff = Mathf.Sqrt (perfectTimePerWord / wordFoundInTime);
		int scoredPointsForWord = Mathf.RoundToInt(perfectScorePerWord * gameplayCoeff);

		Debug.Log ("LevelTaskManager: CalculateScoreForWord, perfectScorePerWord = " + perfectScorePerWord + ", perfect time = " + perfectTimePerWord +
		           ", word found in time = " + wordFoundInTime + ", gameplay coeff = " + gameplayCoeff + ", got score = " + scoredPointsForWord);

		return scoredPointsForWord;
	}

	// return number of scrolls used or numUsed for level
	public int GetScrollsUsed (int level) {
		if (level == 1) {
			return 0;
		}
		if (GetTaskType (level) == TaskType.WORDS) {
			return 2;
		}

		return 1;
	}

	/// <summary>
	/// Levels 1 to 5 are fixed; from level 6 on, multiples of 4 are WORDS, levels one short of a
	/// multiple of 4 are BONUS, and the rest are SCORE.
	/// </summary>
	public TaskType GetTaskType (int level) {
		if (level == 1) {
			return TaskType.WORDS;
		}
		
		if (level == 2) {
			return TaskType.SCORE;
		}

		if (level == 3) {
			// new type of level
			return TaskType.BONUS;
		}

		if (level == 4) {
			// v2.0 - second score level is another generator - it generates different words
			// for this level
			return TaskType.SCORE;
		}

		if (level == 5) {
			// special level - first level with three possible word lengths
			return TaskType.WORDS;
		}

		if (level % 4 == 0) {
			return TaskType.WORDS;
		}

		if ((level + 1) % 4 == 0) {
			return TaskType.BONUS;
		}
		
		return TaskType.SCORE;
	}

	/// <summary>
	/// No bonuses before level 3, and never on WORDS levels.
	/// </summary>
	public bool HasBonuses (int level) {
		if (level < FIRST_LEVEL_WITH_BONUS_LETTERS) {
			return false;
		}

		TaskType type = GetTaskType (level);
		return type != TaskType.WORDS;
	}

	/// <summary>
	/// Maps a level to its act and its position inside it: level 51 is act 1 with dt 0, level 100
	/// is act 1 with dt 1. Levels past the last act clamp to the last act and dt exceeds 1,
	/// extrapolating past the end value.
	/// </summary>
	private float GetValueByLevel (int level, float[] startValues, float[] endValues) {
		int act = (level - 1) / 50;
		if (act >= startValues.Length) {
			act = startValues.Length - 1;
		}
		float startValue = startValues [act];
		float endValue = endValues [act];
		float dt = (float)(level - act * 50 - 1) / 49.0f; // первый уровень и последний уровень в игре
		float value = startValue + dt * (endValue - startValue);

		return value;
	}

	/// <summary>
	/// Same interpolation as the float overload, rounded to the nearest int; level 25 in act 0 with
	/// 180 to 220 gives 180 + 24/49 * 40, about 199.6, rounding to 200.
	/// </summary>
	private int GetValueByLevel (int level, int[] startValues, int[] endValues) {
		int act = (level - 1) / 50;
		if (act >= startValues.Length) {
			act = startValues.Length - 1;
		}
		int startValue = startValues [act];
		int endValue = endValues [act];
		float dt = (float)(level - act * 50 - 1) / 49.0f; // первый уровень и последний уровень в игре
		float value = startValue + dt * (endValue - startValue);

		return Mathf.RoundToInt (value);
	}

	// Should be called before words generated
	public int GetPoints3StarsForFindNWordsTask (int level) {
		if (level == 1) {
			// tutorial shows special type of scoring dialog
			return 5;
		} else {
			float value = GetValueByLevel (level, SCORE_GOAL_START, SCORE_GOAL_END);
			return Mathf.RoundToInt (value);
		}
	}
	
	public int GetTimeLimitForFindNWordsTask (int level) {
		if (level == 1) {
			return 60;
		}

		int timeLimit = GetValueByLevel (level, WORDS_TO_FIND_START_TIME_LIMIT_PER_ACT, WORDS_TO_FIND_END_TIME_LIMIT_PER_ACT);
		return timeLimit;
	}
	
	public int GetWordsToFindCount (int level) {
		if (level == 1) {
			return 5;
		}

		int wordsCount = GetValueByLevel (level, WORDS_TO_FIND_START_COUNT_PER_ACT, WORDS_TO_FIND_END_COUNT_PER_ACT);
		return wordsCount;
	}
	
	public float GetTimeLimitForScorePointsTask (int level) {
		// The arrays are passed max first, so the time limit shrinks across each act, from 45 down
		// to 14 in act 0.
		float timeLimit = GetValueByLevel (level, SCORE_POINTS_MAX_TIME, SCORE_POINTS_MIN_TIME);
		return timeLimit;
	}
	
	public float GetTimeBonusAfterWordFound (int level, int wordsFound) {
		// wordsFound does not affect the result; the bonus only shrinks with level, from 12 to 7
		// in act 0.
		float bonus = GetValueByLevel (level, TIME_BONUS_AFTER_WORD_FOUND_MAX, TIME_BONUS_AFTER_WORD_FOUND_MIN);
		return bonus;
	}
	
	public int GetPointsToScoreAmmount (int level) {
		int ammount = GetValueByLevel (level, SCORE_GOAL_START, SCORE_GOAL_END);
		return ammount;
	}

	public int GetBonusLetterToEarn (int level) {
		int letters = GetValueByLevel (level, BONUS_LETTERS_TO_EARN_MIN, BONUS_LETTERS_TO_EARN_MAX);
		return letters;
	}

	// Получение заданий уровня
	public string GetLevelTaskDescription (int level) {
		// Level 1 is checked first because GetTaskType reports it as WORDS, which would otherwise
		// show the find-words text.
		if (level == 1) {
			return LanguageManager.Instance.GetTextValue ("choose_level.tutorial");
		} else if (GetTaskType(level) == TaskType.WORDS) {
			string format = LanguageManager.Instance.GetTextValue ("choose_level.task_find_words");
			return string.Format (format, GetWordsToFindCount (level));
		} else if (GetTaskType(level) == TaskType.SCORE) {
			string format = LanguageManager.Instance.GetTextValue ("choose_level.task_score_points");
			return string.Format (format, GetPointsToScoreAmmount (level));
		} else {
			string format = LanguageManager.Instance.GetTextValue ("choose_level.task_bonus_letters");
			return string.Format (format, GetBonusLetterToEarn (level));
		}
	}

}
