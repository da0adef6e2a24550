/*
 * Chooses English or Russian for the SmartLocalization LanguageManager. The choice is a key stored
 * through PlayerStatsManager; with none saved it follows the device's system language, and Awake
 * applies it as soon as the component loads.
 */
using System;
using UnityEngine;
using SmartLocalization;

public class Localization : MonoBehaviour {

	public enum Language {
		ENGLISH, RUSSIAN
	}

	public static string ENGLISH_KEY = "ENGLISH";
	public static string RUSSIAN_KEY = "RUSSIAN";

	private SmartLocalization.LanguageManager manager;

	public static Language GetLanguage () {
		string languageKey = Singleton <PlayerStatsManager>.Instance.GetLanguage ();
		if (languageKey == null || languageKey.Length == 0) {
			// no language chosen yet - use system locale
			return ChooseLanguageFromLocale ();
		}

		if (ENGLISH_KEY.Equals (languageKey)) {
			return Language.ENGLISH;
		} else if (RUSSIAN_KEY.Equals (languageKey)) {
			return Language.RUSSIAN;
		}

		// Any unrecognised stored key falls back to English.
		return Language.ENGLISH;
	}

	public static bool ChangeLanguage (Language language) {
		// The comparison uses the effective language, so picking the one already implied by the
		// system locale returns false and saves nothing.
		Language oldLanguage = GetLanguage ();
		if (language == oldLanguage) {
			return false;
		}

		switch (language) {
			case Language.ENGLISH:
				Singleton <PlayerStatsManager>.Instance.SetLanguage (ENGLISH_KEY);
				break;
			case Language.RUSSIAN:
				Singleton <PlayerStatsManager>.Instance.SetLanguage (RUSSIAN_KEY);
				break;
		}

		SetLanguage ();

		return true;
	}

	/// <summary>
	/// Belarusian and Ukrainian devices are grouped with Russian; every other system language gets
	/// English.
	/// </summary>
	private static Language ChooseLanguageFromLocale () {
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Belarusian:
		case SystemLanguage.Russian:
		case SystemLanguage.Ukrainian:
			return Language.RUSSIAN;
		default: return Language.ENGLISH;
		}
	}

	/// <summary>
	/// Reads the saved choice again instead of taking a parameter, so it must run after the key has
	/// been stored.
	/// </summary>
	public static void SetLanguage() {
		Language language = GetLanguage ();
		switch (language) {
			case Language.ENGLISH:
				LanguageManager.Instance.ChangeLanguage("en");
				break;
			case Language.RUSSIAN:
				LanguageManager.Instance.ChangeLanguage("ru-RU");
				break;
		}
	}
	
	void Awake() {
		SetLanguage ();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
