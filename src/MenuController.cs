/*
 * Drives the menu scene through three phases, Empty, Splash and Menu. Start prepares the window,
 * localized text and sound, and on Android the Google Play Games sign-in. Every frame Update calls
 * CheckLoadingState. If the word dictionary is already loaded, that jumps straight to the menu
 * without animation. Otherwise it starts the dictionary loading on a background thread and shows a
 * splash whose progress bar fills over a fixed four seconds. The animated switch to the menu waits
 * until the dictionary is loaded and that bar has finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

public class MenuController : MonoBehaviour
{


    /// <summary>
    /// Used by UpdateLoadingProgress as the full bar length: after 1 second the bar shows 1 / 4 *
    /// 100 = 25.
    /// </summary>
    const float SPLASH_FAKE_LOADING_TIME = 4; // 4 seconds

    public GameObject menuStartButton;
    public ProgressBar splashProgressBar;
    public GameObject menuSettingsButton;
    public GameObject menuAboutButton;
    public GameObject witchHand;
    public GameObject ghost;
    public GameObject logoGroup;
    public TextMeshProUGUI startButtonText;
    public GameObject facebookButton;
    public PreloadImage preloadImage;
    public SettingsDialogController settingsDialogController;


    /// <summary>
    /// Set only when UpdateLoadingProgress finishes; in Splash state CheckLoadingState will not
    /// leave the splash until this is true.
    /// </summary>
    bool uiLoaded = false;
    /// <summary>
    /// Empty until the first CheckLoadingState picks Splash or Menu; the switch there moves it
    /// forward and never back.
    /// </summary>
    MenuState state = MenuState.Empty;

    const string FACEBOOK_PAGE_LINK = "https://social.example/wordgame/";


    /// <summary>
    /// Static, so it outlives this component and scene reloads, and Activate runs at most once per
    /// process.
    /// </summary>
    static bool GPGSActivated = false;

    void Start()
    {
        // Each menu start resets the shared level number to the first level.
        GameController.levelNumber = 1;

        bool desktopBuild = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer;
        if (desktopBuild)
        {
            // Windowed 675x900, a 3:4 portrait shape, on Windows and macOS players only.
            Screen.SetResolution(675, 900, false);
        }

        Localize();
        ToggleSoundEffects();

        if (Application.platform == RuntimePlatform.Android)
        {
            InitGooglePlayServices();
        }


    }

    /// <summary>
    /// With sound on, the start button and logo sources play at full volume and the ambient loop
    /// starts. With sound off, this object's ambient source is disabled and the other two are muted
    /// to 0.
    /// </summary>
    void ToggleSoundEffects()
    {
        if (Singleton<PlayerStatsManager>.Instance.IsSoundEnabled())
        {
            Debug.Log("MenuController: Sound effects enabled");
            var startButtonAudioSource = menuStartButton.GetComponent<AudioSource>();
            startButtonAudioSource.volume = 1;

            var logoAudioSource = logoGroup.GetComponent<AudioSource>();
            logoAudioSource.volume = 1;

            // start ambient sounds
            StartCoroutine(PlayAmbientSound());
        }
        else
        {
            Debug.Log("MenuController: Sound effects disabled");
            var myAudioSource = GetComponent<AudioSource>();
            myAudioSource.enabled = false;

            var startButtonAudioSource = menuStartButton.GetComponent<AudioSource>();
            startButtonAudioSource.volume = 0;

            var logoAudioSource = logoGroup.GetComponent<AudioSource>();
            logoAudioSource.volume = 0;
        }
    }

    /// <summary>
    /// The first launch on a device always tries to sign in and clears the first-time flag. Later
    /// launches try only if an earlier sign-in succeeded, since success is what sets the auto
    /// sign-in flag.
    /// </summary>
    void InitGooglePlayServices()
    {
        // recommended for debugging:
        if (!GPGSActivated)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

            // Activate the Google Play Games platform
            GooglePlayGames.PlayGamesPlatform.Activate();
            GPGSActivated = true;
        }

        if (!Social.localUser.authenticated)
        {
            var signIn = false;
            if (Singleton<PlayerStatsManager>.Instance.IsAutoSignInFirstTime())
            {
                // first time on Android device, mark as not auto signed in
                Singleton<PlayerStatsManager>.Instance.SetAutoSignInFirstTime(false);
                signIn = true;
            }
            else
            {
                if (Singleton<PlayerStatsManager>.Instance.IsAutoSignIn())
                {
                    // we've been auto signed in before
                    signIn = true;
                }
            }

            if (signIn)
            {
                DoSocialGameServicesSignIn();
            }
        }

    }

    /// <summary>
    /// Authenticate reports back through the callback. A success stores the auto sign-in flag that
    /// InitGooglePlayServices checks on later launches and sends pending achievements. A failure
    /// changes nothing.
    /// </summary>
    void DoSocialGameServicesSignIn()
    {
        // authenticate user:
        Social.localUser.Authenticate((bool success) =>
        {
            // handle success or failure
            Debug.Log("game social Authenticate:" + success);
            if (success)
            {
                Singleton<PlayerStatsManager>.Instance.SetAutoSignIn(true);
                Singleton<PlayerStatsManager>.Instance.SendPendingAchievements();
            }
        });
    }

    /// <summary>
    /// Checks every 10 seconds and restarts the clip only if it has stopped; the loop ends at the
    /// first check made while the component is inactive or disabled.
    /// </summary>
    IEnumerator PlayAmbientSound()
    {
        while (isActiveAndEnabled)
        {
            yield return new WaitForSeconds(10);
            AudioSource source = GetComponent<AudioSource>();
            if (!source.isPlaying)
            {
                source.Play();
            }
        }
    }

    void Localize()
    {
        startButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("menu.start");
    }


    // Update is called once per frame
    void Update()
    {

        // Runs every frame, so the loading check keeps polling until state reaches Menu.
        CheckBackKey();
        CheckLoadingState();
    }

    void CheckBackKey()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Menu: exiting");
            // Ends the player build; in the editor this call does nothing.
            Application.Quit();
        }
    }

    public void OnStartButtonClicked()
    {
        // Plays the click and starts the preload image's transition; the map scene loads 0.5
        // seconds later through LoadMapAsyncWithDelay.
        Singleton<PlayerStatsManager>.Instance.ScheduleGeneralNotification();
        MusicPlayer.Instance.PlayStartButtonClick();

        preloadImage.TransitionOut();
        StartCoroutine(LoadMapAsyncWithDelay());
    }

    IEnumerator LoadMapAsyncWithDelay()
    {
        yield return new WaitForSeconds(0.5f);
        GamePreloadController.LoadMapScene();
    }

    /// <summary>
    /// With animated true, used after the splash, hand, progress bar, buttons and logo particles
    /// fade or cross-fade in, and the start button appears only when HideProgressBarWithAlpha ends.
    /// With false, everything jumps to its final pose at once.
    /// </summary>
    void StartFromSplashToMenu(bool animated)
    {
        Animator handAnimator = witchHand.GetComponent<Animator>();
        if (animated)
        {
            handAnimator.CrossFade("Witch_HandRise", 0.1f);
        }
        else
        {
            handAnimator.Play("Witch_HandAnimation", 0);
        }

        if (animated)
        {
            // Started by name; this coroutine also shows the start button, which is why the
            // animated path does not activate it here.
            StartCoroutine("HideProgressBarWithAlpha");
        }
        else
        {
            splashProgressBar.gameObject.transform.parent.gameObject.SetActive(false);
        }

        // show labels
        if (animated)
        {
            StartCoroutine(ShowMenuButtonsWithAlpha());
        }
        else
        {
            menuSettingsButton.SetActive(true);
            menuAboutButton.SetActive(true);
            facebookButton.SetActive(true);
        }
        if (!animated)
        {
            menuStartButton.SetActive(true);
            // Reuses the variable for the start button's own Animator.
            handAnimator = menuStartButton.GetComponent<Animator>();
            handAnimator.Play("StartButtonStanding", 0);
        }
        // show ghostie
        ghost.SetActive(true);



        // play emitters
        Animator logoAnimator = logoGroup.GetComponent<Animator>();
        if (animated)
        {
            logoAnimator.CrossFade("LogoParticlesFlight", 0.1f);
        }
        else
        {
            logoAnimator.Play("LogoParticlesStop");
        }

        // Records 1 for the animated splash exit and 0 for the direct jump.
        TrackEvent("menu", "StartFromSplashToMenu", animated ? 1 : 0);
    }

    /// <summary>
    /// Activates the buttons first so their renderers can be faded while the objects are visible.
    /// </summary>
    IEnumerator ShowMenuButtonsWithAlpha()
    {
        menuSettingsButton.SetActive(true);
        menuAboutButton.SetActive(true);
        facebookButton.SetActive(true);

        var elapsed = 0.0f;
        var start = Time.time;
        var settingsRenderer = menuSettingsButton.GetComponent<CanvasRenderer>();
        var aboutRenderer = menuAboutButton.GetComponent<CanvasRenderer>();
        var facebookRenderer = facebookButton.GetComponent<CanvasRenderer>();
        var duration = 2.0f;

        while (elapsed < duration)
        {
            elapsed = Time.time - start;
            // Alpha rises linearly over 2 seconds: at 0.5 seconds it is 0.25. The last pass can
            // see elapsed slightly past 2, giving alpha just above 1.
            var alpha = elapsed / duration;
            settingsRenderer.SetAlpha(alpha);
            aboutRenderer.SetAlpha(alpha);
            facebookRenderer.SetAlpha(alpha);
            yield return new WaitForEndOfFrame();
        }

        // Leaves these buttons fully opaque after the loop.
        settingsRenderer.SetAlpha(1);
        aboutRenderer.SetAlpha(1);
    }

    /// <summary>
    /// Fades the progress bar's parent group from 1 to 0 over 1 second, then deactivates it.
    /// </summary>
    IEnumerator HideProgressBarWithAlpha()
    {
        var elapsed = 0.0f;
        var start = Time.time;
        var group = splashProgressBar.gameObject.transform.parent.gameObject.GetComponent<CanvasGroup>();
        var duration = 1.0f;

        while (elapsed < duration)
        {
            elapsed = Time.time - start;
            // Set the alpha of the image to clear.
            group.alpha = 1 - elapsed / duration;
            yield return new WaitForEndOfFrame();
        }
        splashProgressBar.gameObject.transform.parent.gameObject.SetActive(false);
        // Restores full alpha on the now inactive group so that a later PrepareSplashScreen shows
        // it opaque again.
        group.alpha = 1;

        // show start button
        menuStartButton.SetActive(true);
        var startButtonAnimator = menuStartButton.GetComponent<Animator>();
        startButtonAnimator.Play("StartButtonEnter", 0);
    }

    /// <summary>
    /// The bar's progress depends only on time, not on how far the dictionary has loaded.
    /// </summary>
    IEnumerator UpdateLoadingProgress()
    {
        // media loading
        var elapsed = 0.0f;
        var start = Time.time;
        // 4 seconds

        while (elapsed < SPLASH_FAKE_LOADING_TIME)
        {
            // Yields before measuring, so the last value can overshoot slightly: elapsed 4.01
            // gives 100.25.
            yield return new WaitForEndOfFrame();
            elapsed = Time.time - start;
            var progress = (elapsed / SPLASH_FAKE_LOADING_TIME) * 100;
            splashProgressBar.SetValue(progress);
        }

        uiLoaded = true;
    }

    /// <summary>
    /// Puts the UI into splash layout: ambient sound on, hand down, progress bar shown, and all
    /// menu buttons and the ghost hidden. It then starts the fake progress and the logo particles.
    /// </summary>
    void PrepareSplashScreen()
    {
        // start ambient sounds
        AudioSource mySource = GetComponent<AudioSource>();
        if (!mySource.isPlaying)
        {
            mySource.Play();
        }

        Animator handAnimator = witchHand.GetComponent<Animator>();
        handAnimator.Play("Witch_HandDown", 0);

        splashProgressBar.gameObject.transform.parent.gameObject.SetActive(true);
        menuAboutButton.SetActive(false);
        menuSettingsButton.SetActive(false);
        facebookButton.SetActive(false);
        menuStartButton.SetActive(false);
        ghost.SetActive(false);

        StartCoroutine("UpdateLoadingProgress");

        Animator logoAnimator = logoGroup.GetComponent<Animator>();
        logoAnimator.Play("LogoParticlesStart", 0);
    }

    /// <summary>
    /// Polled from Update every frame.
    /// </summary>
    void CheckLoadingState()
    {
        if (Singleton<Dictionary>.Instance.IsLoaded())
        {
            switch (state)
            {
                // The dictionary was loaded before this menu's first check, so the splash is
                // skipped and the menu appears without animation.
                case MenuState.Empty:
                    Debug.Log("dictionary was already loaded, just switching to MENU state");
                    state = MenuState.Menu;
                    StartFromSplashToMenu(false);

                    break;
                // Both conditions must hold here: the dictionary is loaded and the four-second bar
                // has finished.
                case MenuState.Splash:
                    // dictionary is loaded, waiting while fake progress bar fills
                    if (uiLoaded)
                    {
                        // fake loading finished, switching to menu
                        state = MenuState.Menu;

                        StartFromSplashToMenu(true);
                    }

                    break;
            }

        }
        else
        {
            // start dictionary loading if it isn't loading yet
            if (!Singleton<Dictionary>.Instance.isLoading())
            {
                // Runs only while the dictionary is neither loaded nor loading. If LoadWordsList
                // returns false, no thread starts and the same attempt repeats next frame.
                var wordsListLoaded = Singleton<Dictionary>.Instance.LoadWordsList();
                if (wordsListLoaded)
                {
                    // launch stream with words dictionary
                    Debug.Log("words list is ready, starting to load game words list");
                    // The dictionary is built off the main thread, so frames keep running and the
                    // splash keeps animating meanwhile.
                    System.Threading.Thread t = new System.Threading.Thread(Singleton<Dictionary>.Instance.LoadDictionaryFromWordsList);
                    t.Start();
                }

                // show splash screen
                if (state != MenuState.Splash)
                {
                    Debug.Log("dictionary wasn't loaded yet, showing SPLASH state");
                    // Switching state here keeps PrepareSplashScreen from running again while this
                    // branch repeats on later frames.
                    state = MenuState.Splash;
                    PrepareSplashScreen();
                }
            }
        }
    }

    /// <summary>
    /// Shows achievements when signed in; otherwise the press starts a sign-in attempt instead.
    /// </summary>
    public void OnInfoButtonClicked()
    {

        MusicPlayer.Instance.PlayButtonClick();
        if (Social.localUser.authenticated)
        {
            Debug.Log("OnInfoButtonClicked: ShowAchievementsUI");
            Social.ShowAchievementsUI();
        }
        else
        {
            DoSocialGameServicesSignIn();
        }


    }

    /// <summary>
    /// Returns early in debug builds and in the Windows editor; otherwise it only writes the action
    /// to the log.
    /// </summary>
    void TrackEvent(string action, string label, long value)
    {
        // track only release builds
        if (Debug.isDebugBuild || RuntimePlatform.WindowsEditor == Application.platform)
        {
            return;
        }
        Debug.Log("MenuController: event logged " + action);
    }

    public void OnSettingsButtonClicked()
    {
        MusicPlayer.Instance.PlayButtonClick();
        settingsDialogController.ShowDialog();
    }

    public void OnFacebookButtonClicked()
    {
        MusicPlayer.Instance.PlayButtonClick();
        Application.OpenURL(FACEBOOK_PAGE_LINK);
    }

    /// <summary>
    /// Unity calls Awake before Start. This either initializes the Facebook SDK, with InitCallback
    /// reporting the result, or signals an app activation straight away if the SDK is already up.
    /// </summary>
    private void Awake()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(InitCallback);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            // Signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Phases of the menu that CheckLoadingState moves through.
    /// </summary>
    private enum MenuState
    {
        Empty,
        Splash,
        Menu
    }
}
