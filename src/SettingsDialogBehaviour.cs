/*
 * Runs a settings dialog. The user steps through the listed languages with left and right buttons,
 * toggles notifications and sound, and can sign out of Google. Start fills the language name map
 * and loads the current values into the controls. Nothing except the sign-out takes effect until
 * OK. OK saves notifications and sound, applies the language, and then either reloads the menu
 * scene, if language or sound changed, or destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using UnityEngine.Purchasing;

using SmartLocalization;

public class SettingsDialogBehaviour : MonoBehaviour
{

    public Text currentLanguage;
    public Button left;
    public Button right;
    public CheckBox notificationCheckBox;
    public CheckBox soundCheckBox;
    public Text googleSignText;
    public Button googleSignOut;


    // language index in array
    private int langIndex = 0;
    // from SmartLocalization package
    private Localization.Language[] languages = new Localization.Language[] { Localization.Language.ENGLISH, Localization.Language.RUSSIAN };
    /// <summary>
    /// Maps each language to the name shown in the dialog; filled in Start before its first lookup.
    /// </summary>
    private Dictionary<Localization.Language, string> languagesMap = new Dictionary<Localization.Language, string>();

    private const string PRIVACY_POLICY = "https://docs.example/wordgame/privacy-policy.md";

    /// <summary>
    /// With two languages, index 0 enables only the right button and index 1 only the left.
    /// </summary>
    void InvalidateButtons()
    {
        left.enabled = langIndex > 0;
        right.enabled = langIndex < languages.Length - 1;

    }

    public void OnLeftClicked()
    {
        Debug.Log("lang index = " + langIndex);
        if (langIndex < 1)
        {
            return;
        }
        langIndex--;
        Localization.Language lang = languages[langIndex];
        currentLanguage.text = languagesMap[lang];
        InvalidateButtons();

    }

    public void OnRightClicked()
    {
        Debug.Log("lang index = " + langIndex);
        // Length - 2 is 0 for two languages, so stepping right stops at index 1, the last entry.
        if (langIndex > languages.Length - 2)
        {
            return;
        }
        langIndex++;
        Localization.Language lang = languages[langIndex];
        currentLanguage.text = languagesMap[lang];
        InvalidateButtons();
    }

    public void OnOkClicked()
    {
        MusicPlayer.Instance.PlayButtonClick();

        var notificationsEnabled = notificationCheckBox.IsToggled();
        Singleton<PlayerStatsManager>.Instance.SetNotificationsEnabled(notificationsEnabled);
        Debug.Log("SettingsDialog: notifications enabled = " + notificationsEnabled);
        Singleton<PlayerStatsManager>.Instance.ScheduleGeneralNotification();
        // save chosen language
        Localization.Language lang = languages[langIndex];

        // Its result is treated as whether the language actually changed, which decides between a
        // reload and a plain close.
        var langChanged = Localization.ChangeLanguage(lang);

        // handle sound enabled flag
        var soundEnabled = soundCheckBox.IsToggled();
        var oldSound = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled();
        Singleton<PlayerStatsManager>.Instance.SetSoundEnabled(soundEnabled);
        // Compared against the value read before the write above, so only a real toggle counts.
        var soundChanged = soundEnabled != oldSound;

        if (langChanged || soundChanged)
        {
            // resetting dictionary if language changed
            if (langChanged)
            {
                // The reloaded menu's loading check rebuilds the dictionary whenever it reports
                // not loaded, here for the new language.
                Singleton<Dictionary>.Instance.Clear();
            }
            // resetting sound triggers if sound enabled flashed changed
            if (soundChanged)
            {
                MusicPlayer.Instance.InvalidateSoundSettings();
            }

            // if language or sound changed - reload menu to apply transition
            Application.LoadLevel("menu");
        }
        else
        {
            RemoveDialog();
        }

    }

    void RemoveDialog()
    {
        // Destroy takes effect at the end of the frame; detaching first takes the dialog out of
        // the canvas hierarchy right away.
        transform.parent = null;
        Destroy(gameObject);

    }



    // Use this for initialization
    void Start()
    {
        //Initializing dictionary
        languagesMap.Add(Localization.Language.ENGLISH, "English");
        languagesMap.Add(Localization.Language.RUSSIAN, "Русский");

        // If the current language is not in the array, langIndex keeps its default of 0.
        Localization.Language lang = Localization.GetLanguage();
        for (var i = 0; i < languages.Length; i++)
        {
            if (languages[i] == lang)
            {
                langIndex = i;
            }
        }
        currentLanguage.text = languagesMap[lang];

        InvalidateButtons();

        var notificationsEnabled = Singleton<PlayerStatsManager>.Instance.IsNotificationsEnabled();
        notificationCheckBox.SetToggled(notificationsEnabled);

        var soundEnabled = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled();
        soundCheckBox.SetToggled(soundEnabled);

        InvalidateGoogleButton();
    }

    /// <summary>
    /// The status text comes from localization keys, and sign-out is pressable only while
    /// authenticated.
    /// </summary>
    void InvalidateGoogleButton()
    {
        if (Social.localUser.authenticated)
        {
            Debug.Log("Settings: User signed in Google");
            var googleSigned = LanguageManager.Instance.GetTextValue("settings.google_signed_in");
            googleSignText.text = googleSigned;
            googleSignOut.interactable = true;
        }
        else
        {
            Debug.Log("Settings: User not signed in Google");
            var googleNotSigned = LanguageManager.Instance.GetTextValue("settings.google_not_signed_in");
            googleSignText.text = googleNotSigned;
            googleSignOut.interactable = false;
        }
    }

    /// <summary>
    /// Clears auto sign-in even when not authenticated, so later launches will not sign in on their
    /// own.
    /// </summary>
    public void SignOutGoogle()
    {
        Singleton<PlayerStatsManager>.Instance.SetAutoSignIn(false);
        if (Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }
        InvalidateGoogleButton();
    }

    public void OpenPrivacyPolicy()
    {
        MusicPlayer.Instance.PlayButtonClick();
        Application.OpenURL(PRIVACY_POLICY);
    }



    // Update is called once per frame
    void Update()
    {

    }
}
