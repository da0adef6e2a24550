/*
 * Keeps the player's persistent stats in PlayerPrefs: scroll and glow counts, learned spells,
 * hats, settings flags and a daily gift streak. OnMapStart compares the time now with the stored
 * UTC timestamp, refills scrolls by one per elapsed hour up to 12, advances or resets the gift
 * streak, then stores the new timestamp. Raising the max hat index unlocks a matching Social
 * achievement. If the user is not signed in or the report fails, the achievement is flagged as
 * pending for SendPendingAchievements to retry. In the Windows editor, scroll, glow and next-act
 * values live in fields instead.
 */
using UnityEngine;
using System;
using Area730.Notifications;

public class PlayerStatsManager : Singleton<PlayerStatsManager> {

	/// <summary>
	/// These thresholds work out to 120, 240, 360 and 480 stars.
	/// </summary>
	public const int MIN_STARS_TO_OPEN_ACT_2 = 60 * 2;
	public const int MIN_STARS_TO_OPEN_ACT_3 = 60 * 2 * 2;
	public const int MIN_STARS_TO_OPEN_ACT_4 = 60 * 2 * 3;
	public const int MIN_STARS_TO_OPEN_ACT_5 = 60 * 2 * 4;
	
	public const float MIN_STARS_PER_LEVEL = 2.4f;

	public const int RATE_AFTER_LEVEL_1 = 6;
	public const int RATE_AFTER_LEVEL_2 = 17;

	public const int NEW_HAT_LEVEL_2_AFTER_LEVEL = 12;
	public const int NEW_HAT_LEVEL_3_AFTER_LEVEL = 45;
	public const int NEW_HAT_LEVEL_4_AFTER_LEVEL = 70;
	public const int NEW_HAT_LEVEL_5_AFTER_LEVEL = 100;
	public const int NEW_HAT_LEVEL_6_AFTER_LEVEL = 125;
	public const int NEW_HAT_LEVEL_7_AFTER_LEVEL = 150;

	public const int NEW_SPELL_LEVEL_1_AFTER_LEVEL = 5;
	public const int NEW_SPELL_LEVEL_2_AFTER_LEVEL = 27;
	public const int NEW_SPELL_LEVEL_3_AFTER_LEVEL = 56;

	public const int STORE_HINTS_COUNT_FREE = 1;
	public const int STORE_HINTS_COUNT_1 = 3;
	public const int STORE_HINTS_COUNT_2 = 10;
	public const int STORE_HINTS_COUNT_3 = 100;

	public const int STORE_SCROLLS_COUNT_FREE = 1;
	public const int STORE_SCROLLS_COUNT_1 = 3;
	public const int STORE_SCROLLS_COUNT_2 = 10;
	public const int STORE_SCROLLS_COUNT_3 = 100;
	
	/// <summary>
	/// Both are filled in Start, so they are null before it runs.
	/// </summary>
	public int[] SCROLLS_DAILY_BONUSES;
	public int[] HINTS_DAILY_BONUSES;
	
	/// <summary>
	/// AreAdsEnabled returns this constant, so ads cannot be toggled at run time.
	/// </summary>
	private const bool ADS_ENABLED = true;

	private const int DEFAULT_SPELLS_LEARNED = 0;

	/// <summary>
	/// Parallel arrays indexed by hat index minus one and filled in Start; the achievement methods
	/// need Start to have run.
	/// </summary>
	private string[] achievementsPendingKeys;
	private string[] achievementsIds;

	public PlayerStatsManager() {

	}

	void Start() {

		Debug.Log ("PlayerStatsManager: start and init");

		achievementsIds = new string[] {
			achievement_floral_wreath, 
			achievement_witch_hat,
			achievement_winter_hat, 
			achievement_student_cap, 
			achievement_elven_hat,
			achievement_crown
		};

		achievementsPendingKeys = new string[] {
			pending_achievement_floral_wreath,
			pending_achievement_witch_hat,
			pending_achievement_winter_hat,
			pending_achievement_student_cap,
			pending_achievement_elven_hat,
			pending_achievement_crown
		};

		SCROLLS_DAILY_BONUSES = new int[] { 2, 3, 4, 5, 6 };
		HINTS_DAILY_BONUSES = new int[] { 2, 3, 4, 5, 6 };


	}

	/// <summary>
	/// Also the cap for time-based scroll refills and the default when nothing is stored.
	/// </summary>
	public const int START_SCROLLS_COUNT = 12;
	private const int HOURS_TO_RESTORE_SCROLL = 1;
	
	private const string GIFT_ACTIVATED_TIMESTAMP_KEY = "gift_timestamp";
	private const string GIFT_STREAK_DAY = "gift_streak_day";
	private const string GIFT_AVAILABLE = "gift_available";
	private const string GIFT_SHOWN_FIRST_TIME = "gift_first_time";
	public const int MAX_BONUS_DAY = 5;
	/// <summary>
	/// A new gift needs at least 20 rounded hours since the gift timestamp; 36 or more resets the
	/// streak to day 1.
	/// </summary>
	private const int MIN_HOURS_FOR_NEW_GIFT = 20;
	private const int MAX_HOURS_TO_BREAK_STREAK = 36;
	public const int FIRST_GIFT_AFTER_LEVEL = 12;
	
	private const int START_GLOWS_COUNT = 10;
	private const string SCROLLS_COUNT_KEY = "scrolls_count";
	private const string GLOWS_COUNTS_KEY = "glows_count";
	private const string TIMESTAMP_KEY = "timestamp";
	private const string SPELLS_LEARNED_KEY = "spells_learned";
	private const string HINTS_TUTORIAL_PASSED_KEY = "hints_tutorial_passed";
	private const string NEXT_ACT_MESSAGE_SHOWN = "next_act_message_shown";
	private const string LANGUAGE_KEY = "language";
	private const string HAT_INDEX = "hat_index";
	private const string MAX_HAT_INDEX = "max_hat_index";
	private const string NOTIFICATIONS_KEY = "notifications";
	private const string FORCE_SIGN_IN_GOOGLE_PLAY_FIRST_TIME_KEY = "force_sign_in_first_time";
	private const string AUTO_SIGN_IN = "signed_in";
	private const string SOUND_EFFECTS_KEY = "sound_effects";
	
	/// <summary>
	/// Kept only in this field, not in PlayerPrefs, so it resets with a new instance.
	/// </summary>
	private bool hintsTutorialPassed = false;
	private bool nextActMessageShown = false;
	
	private const int NOTIFICATION_ID_GENERAL_ONE_DAY_NOTIFICATION = 1000;
	private const int NOTIFICATION_ID_GENERAL_TWO_DAYS_NOTIFICATION = 1001;
	private const int NOTIFICATION_ID_GENERAL_SEVEN_DAYS_NOTIFICATION = 1002;
	
	
	private const string achievement_floral_wreath = "ACHIEVEMENT_ID_FLORAL_WREATH";
	private const string achievement_witch_hat = "ACHIEVEMENT_ID_WITCH_HAT";
	private const string achievement_winter_hat = "ACHIEVEMENT_ID_WINTER_HAT";
	private const string achievement_student_cap = "ACHIEVEMENT_ID_STUDENT_CAP";
	private const string achievement_elven_hat = "ACHIEVEMENT_ID_ELVEN_HAT";
	private const string achievement_crown = "ACHIEVEMENT_ID_CROWN";
	
	private const string pending_achievement_floral_wreath = "pending_achievement_floral_wreath";
	private const string pending_achievement_witch_hat = "pending_achievement_witch_hat";
	private const string pending_achievement_winter_hat = "pending_achievement_winter_hat";
	private const string pending_achievement_student_cap = "pending_achievement_student_cap";
	private const string pending_achievement_elven_hat = "pending_achievement_elven_hat";
	private const string pending_achievement_crown = "pending_achievement_crown";
	
	/// <summary>
	/// Hat indices are 1-based against the achievement arrays: 1 maps to the floral wreath entry
	/// and 6 to the crown. Values of 0 or less, and 7 or more, are logged and ignored.
	/// </summary>
	private void UnlockAchievement(int hatIndex) {
		if (hatIndex <= 0) {
			Debug.LogWarning("PlayerStatsManager: UnlockAchievement, hat index too low = " + hatIndex);			
			return;
		}
		
		hatIndex--;
		
		if (hatIndex >= achievementsIds.Length) {
			Debug.LogWarning("PlayerStatsManager: UnlockAchievement, hat index too high = " + hatIndex);			
			return;
		}
		
		SubmitAchievement(hatIndex);
		
	}
	
	
	private void SubmitAchievement(int index) {
		// Without sign-in, only the pending flag is set, for a later SendPendingAchievements to
		// report.
		if (!Social.localUser.authenticated) {
			Debug.Log("PlayerStatsManager: SubmitAchievement failed, not authenticated");
			PlayerPrefs.SetInt (achievementsPendingKeys[index], 1);
			return;
		}
		Social.ReportProgress (achievementsIds[index], 100, (bool success) => {
			Debug.Log ("PlayerStatsManager: SubmitAchievement succeed = " + success);
			// The callback keeps the flag at 1 on failure so the achievement is retried, and
			// clears it on success.
			PlayerPrefs.SetInt (achievementsPendingKeys[index], success ? 0 : 1);
			PlayerPrefs.Save();
		});


	}
	
	public void SendPendingAchievements() {
		
		int count = 0;
		bool pending = false;
		
		// Stops at the first flagged key; count is that key's index.
		foreach(string s in achievementsPendingKeys) {
			// Any stored value above 0 marks an achievement as pending.
			bool canSubmit = PlayerPrefs.GetInt(s, 0) > 0;
			
			if (canSubmit) {
				Debug.Log ("PlayerStatsManager: pending achievement = " + s);
				pending = true;
				break;
			}
			
			count++;
		}
		
		if (pending) {
			// Submits every index from 0 through the first flagged one: flags 0,0,1,1 give count 2
			// and submit indices 0, 1 and 2.
			for (int i = 0; i <= count; i++) {
				SubmitAchievement(i);
			}
		} else {
			Debug.Log ("PlayerStatsManager: not pending achievements");
		}
	}


	public void ScheduleGeneralNotification() {

		// Cancelling happens before the enabled check, so a call with notifications off also
		// clears the three earlier schedules.
		AndroidNotifications.cancelNotification (NOTIFICATION_ID_GENERAL_ONE_DAY_NOTIFICATION);
		AndroidNotifications.cancelNotification (NOTIFICATION_ID_GENERAL_TWO_DAYS_NOTIFICATION);
		AndroidNotifications.cancelNotification (NOTIFICATION_ID_GENERAL_SEVEN_DAYS_NOTIFICATION);
		
		if (!IsNotificationsEnabled()) {
			return;
		}

		int lastLevel = LevelManager.Instance.GetLastAvailableLevel();
		// No reminders are scheduled once the last available level reaches 900.
		if (lastLevel >= 900) {
			return;
		}

		string title = SmartLocalization.LanguageManager.Instance.GetTextValue("notification.title");
		string message = SmartLocalization.LanguageManager.Instance.GetTextValue("notification.message");
		// Three reminders with the same text fire 24 hours, 48 hours and 7 days (168 hours) after
		// this call.
		TimeSpan ts = new TimeSpan(24, 0, 0);
		
		NotificationBuilder notificationBuilder = new NotificationBuilder(
			NOTIFICATION_ID_GENERAL_ONE_DAY_NOTIFICATION, 
            title, 
            message
		)
			.setTicker(title)
			.setDefaults (-1)
			.setAlertOnlyOnce(true)
			.setDelay (ts)
			.setAutoCancel (true);
		
		AndroidNotifications.scheduleNotification (notificationBuilder.build ());
		
		
		TimeSpan ts2 = new TimeSpan(48, 0, 0);
		
		NotificationBuilder notificationBuilder2 = new NotificationBuilder(
			NOTIFICATION_ID_GENERAL_TWO_DAYS_NOTIFICATION, 
			title, 
			message
			)
			.setTicker(title)
				.setDefaults (-1)
				.setAlertOnlyOnce(true)
				.setDelay (ts2)
				.setAutoCancel (true);
		
		AndroidNotifications.scheduleNotification (notificationBuilder2.build ());
		
		
		TimeSpan ts3 = new TimeSpan(168, 0, 0);
		
		NotificationBuilder notificationBuilder3 = new NotificationBuilder(
			NOTIFICATION_ID_GENERAL_SEVEN_DAYS_NOTIFICATION, 
			title, 
			message
			)
			.setTicker(title)
				.setDefaults (-1)
				.setAlertOnlyOnce(true)
				.setDelay (ts3)
				.setAutoCancel (true);
		
		AndroidNotifications.scheduleNotification (notificationBuilder3.build ());
		
	}
	
	/// <summary>
	/// oldTime is the previous map-start stamp. The gift stamp is a separate key, written by
	/// SetGiftAvailable when a gift becomes available.
	/// </summary>
	private void ProcessGift(DateTime now, DateTime oldTime) {
		TimeSpan diff = now.Subtract(oldTime);
		// Hours are rounded: 35.4 hours counts as 35, so the streak survives.
		int hours = Mathf.RoundToInt((float)diff.TotalHours);
		
		// A gap of 36 hours since the last map start resets the streak to day 1 without reading
		// the gift stamp.
		if (hours >= MAX_HOURS_TO_BREAK_STREAK) {
			Debug.Log ("PlayerStatsManager: ProcessGift, too much time elapsed, gift streak broken, but gift available");
			SetGiftDays(1);
			
			if (!IsGiftAvailable ()) {
				SetGiftAvailable(true);
			}
			
			return;
		}
		
		DateTime giftActivatedTime;
		
		// A missing or unparsable stamp is replaced by now, which yields 0 hours and so no change
		// below.
		String giftTimestampString = PlayerPrefs.GetString(GIFT_ACTIVATED_TIMESTAMP_KEY, null);
		
		if (giftTimestampString != null && giftTimestampString.Length > 0) {
			long temp;
			
			
			if (Int64.TryParse(giftTimestampString, out temp)) {	
				giftActivatedTime = DateTime.FromBinary(temp);
				
			} else {
				Debug.LogWarning("ProcessGift: can't parse " + giftTimestampString);
				PlayerPrefs.SetString(GIFT_ACTIVATED_TIMESTAMP_KEY, null);
				PlayerPrefs.Save();
				
				giftActivatedTime = now;
			}
			
		} else {
			Debug.Log ("PlayerStatsManager: ProcessGift - no old timestamp, first timestamp ever");
			
			giftActivatedTime = now;
		}
		
		// A stamp in the future is overwritten with now, and nothing else is done.
		if (giftActivatedTime.CompareTo(now) > 0) {
			Debug.LogWarning("PlayerStatsManager: ProcessGift - old timestamp is in future, rewriting timestamp");
			PlayerPrefs.SetString (GIFT_ACTIVATED_TIMESTAMP_KEY, now.ToBinary().ToString());
			PlayerPrefs.Save();
			return;
		}
		
		diff = now.Subtract(giftActivatedTime);
		hours = Mathf.RoundToInt((float)diff.TotalHours);
		
		if (hours >= MAX_HOURS_TO_BREAK_STREAK) {
			Debug.Log ("PlayerStatsManager: ProcessGift, too much time elapsed, gift streak broken");
			SetGiftDays(1);
			
			if (!IsGiftAvailable ()) {
				SetGiftAvailable(true);
			}
		} else if (hours >= MIN_HOURS_FOR_NEW_GIFT) {
			
			// Every map start that finds 20 to 35 rounded hours since the gift stamp adds a day,
			// and SetGiftDays caps it at 5. The stamp moves only when the gift goes from
			// unavailable to available.
			int giftDays = GetGiftDays();
			SetGiftDays(giftDays + 1);
			
			if (!IsGiftAvailable ()) {
				SetGiftAvailable(true);
				
			}
			
			Debug.Log ("PlayerStatsManager: ProcessGift, hours elapsed = " + hours + ", gift streak continued, now day = " + GetGiftDays());
			
		} else {
			Debug.Log ("PlayerStatsManager: ProcessGift, not enough hours elapsed = " + hours);
		}
	}
	
	private void ProcessScrolls(DateTime now, DateTime oldTime) {
		
		// Counts above 12 are left as they are.
		if (GetScrollsCount () >= START_SCROLLS_COUNT) {
			Debug.Log ("PlayerStatsManager: OnMapStart - scrolls are full");
			return;
		}
		
		TimeSpan diff = now.Subtract(oldTime);
		// Hours are rounded, so 40 minutes counts as 1 hour and restores one scroll.
		int hours = Mathf.RoundToInt((float)diff.TotalHours);
		
		if (hours < HOURS_TO_RESTORE_SCROLL) {
			Debug.Log ("PlayerStatsManager: OnMapStart - not enough time elapsed, less that " + 
			           HOURS_TO_RESTORE_SCROLL + " hour (only " + diff.TotalMinutes + " minutes)");
			return;
		}

		// One scroll per rounded hour, capped at 12: 5 scrolls after 3 hours become 8, and 10
		// after 5 hours become 12.
		int newScrollsCount = GetScrollsCount ()  + (int) Math.Ceiling(hours / (HOURS_TO_RESTORE_SCROLL * 1f));
		
		if (newScrollsCount > START_SCROLLS_COUNT) {
			newScrollsCount = START_SCROLLS_COUNT;
		}
		
		SetScrollsCount (newScrollsCount);


	}
	
	/// <summary>
	/// Each run that gets past the future check stores now as the timestamp, so the next call
	/// measures elapsed time from this one.
	/// </summary>
	public void OnMapStart() {

		DateTime now = DateTime.UtcNow;
		
		DateTime timestampDate;
		
		// The timestamp is DateTime.ToBinary of a UTC time, stored as a decimal string.
		String timestampString = PlayerPrefs.GetString(TIMESTAMP_KEY, null);
		
		if (timestampString != null && timestampString.Length > 0) {
			long temp;
			
			if (Int64.TryParse(timestampString, out temp)) {	
				timestampDate = DateTime.FromBinary(temp);
				
			} else {
				Debug.LogWarning("OnMapStart: can't parse " + timestampString);
				// An unparsable stamp counts as now: no time elapses, and the stamp is rewritten
				// at the end.
				timestampDate = now;
			}
			
		} else {
			Debug.Log ("PlayerStatsManager: OnMapStart - no old timestamp, first timestamp ever");
			timestampDate = now;
		}
		
		// A future stamp is replaced by now, and both refill and gift processing are skipped for
		// this call.
		if (timestampDate.CompareTo(now) > 0) {
			Debug.LogWarning("PlayerStatsManager: OnMapStart - old timestamp is in future, rewriting timestamp");
			PlayerPrefs.SetString (TIMESTAMP_KEY, now.ToBinary().ToString());
			PlayerPrefs.Save();
			return;
		}

		// Both use the stamp read above, so they must run before it is overwritten.
		ProcessScrolls (now, timestampDate);
		ProcessGift (now, timestampDate);
		
		PlayerPrefs.SetString (TIMESTAMP_KEY, now.ToBinary().ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only the Windows editor uses these in-memory counts; other platforms, including other
	/// editors, read and write PlayerPrefs.
	/// </summary>
	private int debugScrollsCount = START_SCROLLS_COUNT;

	/// <summary>
	/// Writes the value as given, with no clamp to 0 or 12, unlike AddScrollsCount.
	/// </summary>
	public void SetScrollsCount(int currentScrolls) {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			debugScrollsCount = currentScrolls;
			return;
		}

		PlayerPrefs.SetInt(SCROLLS_COUNT_KEY, currentScrolls);
		PlayerPrefs.Save ();
	}

	private int debugGlowsCount = START_GLOWS_COUNT;

	public void SetGlowsCount(int currentGlows) {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			debugGlowsCount = currentGlows;
			return;
		}

		PlayerPrefs.SetInt(GLOWS_COUNTS_KEY, currentGlows);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// The value may be negative. On device the result is clamped at 0, while the editor field is
	/// not clamped.
	/// </summary>
	public void AddScrollsCount(int value) {
		
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			debugScrollsCount += value;
			return;
		}

		int scrolls = GetScrollsCount();
		
		scrolls += value;
		
		if (scrolls < 0) {
			scrolls = 0;
		}
		
		PlayerPrefs.SetInt (SCROLLS_COUNT_KEY, scrolls);
		PlayerPrefs.Save();
	}
	
	public void AddGlowsCount(int value) {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			debugGlowsCount += value;
			return;
		}

		int glows = GetGlowsCount();
		Debug.Log ("AddGlowsCount: was " + glows + ", add " + value);
		glows += value;
		
		if (glows < 0) {
			glows = 0;
		}
		
		PlayerPrefs.SetInt (GLOWS_COUNTS_KEY, glows);
		PlayerPrefs.Save();
	}

	public int GetScrollsCount() {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			return debugScrollsCount;
		}

		// With nothing stored, a new player starts with 12 scrolls; glows default to 10.
		int res = PlayerPrefs.GetInt(SCROLLS_COUNT_KEY, START_SCROLLS_COUNT);
		return res;
	}
	
	public bool AreAdsEnabled() {
		return ADS_ENABLED;
	}
	
	public int GetGlowsCount() {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			return debugGlowsCount;
		}

		int res = PlayerPrefs.GetInt(GLOWS_COUNTS_KEY, START_GLOWS_COUNT);
		return res;
	}
	
	public int GetSpellsLearnedCount() {
		int res = PlayerPrefs.GetInt(SPELLS_LEARNED_KEY, DEFAULT_SPELLS_LEARNED);
		return res;
	}
	
	/// <summary>
	/// The count only grows. A value less than or equal to the stored one is ignored, and false
	/// is returned.
	/// </summary>
	public bool SetSpellsLearnedCount(int spellsCount) {
		if (spellsCount <= GetSpellsLearnedCount()) {
			return false;
		}
		
		PlayerPrefs.SetInt(SPELLS_LEARNED_KEY, spellsCount);
		PlayerPrefs.Save();
		return true;
	}
	
	public bool IsHintsTutorialPassed() {
		return hintsTutorialPassed;
	}
	
	public void SetHintsTutorialPassed(bool passed) {
		hintsTutorialPassed = passed;
	}

	public bool IsNextActMessageShown() {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			return nextActMessageShown;
		}

		// Stored as 1 or -1, with -1 as the default, so the message counts as unshown until set.
		return PlayerPrefs.GetInt(NEXT_ACT_MESSAGE_SHOWN, -1) > 0;
	}

	public void SetNextActMessageShown(bool shown) {
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			nextActMessageShown = shown;
			return;
		}

		PlayerPrefs.SetInt(NEXT_ACT_MESSAGE_SHOWN, shown ? 1 : -1);
		PlayerPrefs.Save();
	}
	
	public void SetNotificationsEnabled(bool notifications) {
		PlayerPrefs.SetInt(NOTIFICATIONS_KEY, notifications ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public bool IsNotificationsEnabled() {
		// Defaults to on when never set. Sound and first-time auto sign-in default the same way,
		// and plain auto sign-in defaults to off.
		return PlayerPrefs.GetInt(NOTIFICATIONS_KEY, 1) > 0;
	}
	
	public void SetLanguage(string language) {
		PlayerPrefs.SetString (LANGUAGE_KEY, language);
		PlayerPrefs.Save();
	}
	
	public string GetLanguage() {
		// Returns PlayerPrefs' default string when no language was saved.
		return PlayerPrefs.GetString (LANGUAGE_KEY);
	}
	
	public int GetHatIndex() {
		// Hat index 0 is the default for both the current and the max hat.
		int res = PlayerPrefs.GetInt (HAT_INDEX, 0);
		Debug.Log ("GetHatIndex: hat index = " + res);
		return res;
	}
	
	/// <summary>
	/// Stores any value without bounds checks and always returns true.
	/// </summary>
	public bool SetHatIndex(int hatIndex) {
		PlayerPrefs.SetInt (HAT_INDEX, hatIndex);
		PlayerPrefs.Save();
		Debug.Log ("SetHatIndex: hat index = " + hatIndex);
		return true;
	}
	
	public int GetMaxHatIndex() {
		int res = PlayerPrefs.GetInt (MAX_HAT_INDEX, 0);
		Debug.Log ("GetMaxHatIndex: hat level = " + res);
		return res;
	}
	
	public bool SetMaxHatIndex(int maxIndex) {
		
		// The max only grows, and the achievement is unlocked before the new value is stored.
		// Going from 2 to 5 unlocks only hat 5's achievement (elven hat), not those of hats 3 or
		// 4.
		if (maxIndex <= GetMaxHatIndex()) {
			Debug.Log("SetMaxHatIndex: new maxIndex " + maxIndex + " is less or equal to current hat index " + GetMaxHatIndex());
			return false;
		}
		
		UnlockAchievement (maxIndex);
			
		PlayerPrefs.SetInt (MAX_HAT_INDEX, maxIndex);
		PlayerPrefs.Save();
		Debug.Log ("SetMaxHatIndex: new maxIndex " + maxIndex);
		return true;
	}
	
	public void SetSoundEnabled(bool sound) {
		PlayerPrefs.SetInt(SOUND_EFFECTS_KEY, sound ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public bool IsSoundEnabled() {
		return PlayerPrefs.GetInt(SOUND_EFFECTS_KEY, 1) > 0;
	}
	
	public void SetAutoSignInFirstTime(bool signInFirstTime) {
		PlayerPrefs.SetInt(FORCE_SIGN_IN_GOOGLE_PLAY_FIRST_TIME_KEY, signInFirstTime ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public bool IsAutoSignInFirstTime() {
		return PlayerPrefs.GetInt(FORCE_SIGN_IN_GOOGLE_PLAY_FIRST_TIME_KEY, 1) > 0;
	}
	
	public void SetAutoSignIn(bool signIn) {
		PlayerPrefs.SetInt(AUTO_SIGN_IN, signIn ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public bool IsAutoSignIn() {
		return PlayerPrefs.GetInt(AUTO_SIGN_IN, 0) > 0;
	}
	
	public void SetGiftAvailable(bool available) {
		// Calling with true while already available leaves the gift stamp alone; false clears the
		// flag but keeps the stamp.
		bool oldAvailable = IsGiftAvailable ();
		Debug.Log ("PlayerStatsManager: SetGiftAvailable, now " + available + ", was " + oldAvailable);
		
		if (!oldAvailable && available) {
			// saving new timestamp only if gift was not available before, 
			// prolong time to show gift as player did not cllect it yet
			
			PlayerPrefs.SetString(GIFT_ACTIVATED_TIMESTAMP_KEY, DateTime.UtcNow.ToBinary().ToString());
			PlayerPrefs.Save();
		}
		
		PlayerPrefs.SetInt(GIFT_AVAILABLE, available ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public bool IsGiftAvailable() {
		return PlayerPrefs.GetInt(GIFT_AVAILABLE, 0) > 0;
	}
	
	public void SetGiftDays(int days) {
		// Clamped to 1..5, so ProcessGift's increment stops at day 5: day 5 plus one stays 5.
		if (days < 1) {
			days = 1;
		}
		
		if (days > MAX_BONUS_DAY) {
			days = MAX_BONUS_DAY;
		}
		
		PlayerPrefs.SetInt(GIFT_STREAK_DAY, days);
		PlayerPrefs.Save();
	}
	
	public int GetGiftDays() {
		// Also clamped to 1..5 on read, with day 1 when nothing is stored.
		int res = PlayerPrefs.GetInt(GIFT_STREAK_DAY, 1);
		
		if (res < 1 ) {
			res = 1;
		}
		
		if (res > MAX_BONUS_DAY) {
			res = MAX_BONUS_DAY;
		}
		
		return res;
	}
	
	public void SetGiftShownFirstTime(bool shownFirstTime) {
		PlayerPrefs.SetInt(GIFT_SHOWN_FIRST_TIME, shownFirstTime ? 1 : 0);
		PlayerPrefs.Save();
		
	}
	
	public bool IsGiftShownFirstTime() {
		return PlayerPrefs.GetInt(GIFT_SHOWN_FIRST_TIME, 0) > 0;
	}
	
}
