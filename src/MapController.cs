/*
 * Drives the level-map scene. On Start it picks which act map to show from the player's last
 * available level and total stars, instantiates that act prefab under the scroll container,
 * scrolls it so the newest level is visible, and adds hat and spell-book icons on bonus levels not
 * yet starred. It also reads GameController.levelNumber, the level just played, to show at most
 * one reward or rate dialog chain, then resets it to -1. Level taps, store buttons, act
 * navigation, rewarded ads and the gift all route through this class, which refreshes the scroll
 * and glow counters from PlayerStatsManager after each change.
 */
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;
using UnityEngine.Advertisements;

public class MapController : MonoBehaviour {

    /// <summary>
    /// Cap on rewarded ads per app session, checked in IsRewardedAdReady against
    /// sFreeItemsRetrieved.
    /// </summary>
    public const int MAX_FREE_ITEMS = 4;

    public Canvas canvas;
    public ChooseLevelDialogController chooseLevelDialogController;
    public RateDialogController rateDialogController;
    public SpellDialogController spellDialogController;
    public HintsStoreDialogController hintsDialogController;
    public ScrollsStoreDialogController scrollsDialogController;
    public NextActDialogController nextActDialogController;
    public FreeHintsDialogController freeHintsDialogController;
    public HatDialogController hatsDialogController;
    public DailyBonusDialogController dailyBonusDialogController;
    public GameObject chooseLevelDialogPrefab;
    public RectTransform map;
    public Text scrollsCountText;
    public Text glowsCountText;
    public TMPro.TextMeshProUGUI runOutOfScrollMessage;
    /// <summary>
    /// Set while the out-of-scrolls message coroutine runs, so repeated taps do not start
    /// overlapping fades.
    /// </summary>
    private bool popUpMessageAnimation = false;

    /// <summary>
    /// Points of the current act, taken from its MapAct. Its children are named by level number,
    /// and FindLevelPoint searches them, so it must be set before scrolling, bouncing or adding
    /// icons.
    /// </summary>
    private GameObject pointsContainer;

    public GameObject act1Prefab;
    public GameObject act2Prefab;
    public GameObject act3Prefab;
    public GameObject act4Prefab;
    public GameObject act5Prefab;

    public GameObject actLoop1Prefab;
    public GameObject actLoop2Prefab;

    public PreloadImage preloadImage;

    public GameObject bookIconPrefab;
    public GameObject hatIconPrefab;
    public GoogleAnalyticsV4 googleAnalytics;

    public GameObject gift;

    public MinusScrollAnimation minusScrollAnimation;

    /// <summary>
    /// Which reward the next finished rewarded ad grants.
    /// </summary>
    public enum RewardType
    {
        HINTS, SCROLLS
    }

    /// <summary>
    /// Static, so the count of ads started is shared by every MapController and survives scene
    /// reloads for the whole session.
    /// </summary>
    private static int sFreeItemsRetrieved = 0;
    /// <summary>
    /// Set by ShowFreeHintsOffer and read later in HandleShowResult, so an offer must be made
    /// before an ad result arrives.
    /// </summary>
    private RewardType rewardType;

    // Use this for initialization
    void Start () {
        Debug.Log("MapController: Start");
        preloadImage.TransitionIn();
        // Menu music starts half a second after the preload transition begins.
        StartCoroutine(DoAfterPreloadIsHidden());
        Singleton<PlayerStatsManager>.Instance.OnMapStart();
        PrepareMap();
        ShowDialogOnStart();
        InvalidateInventoryCounters();
        runOutOfScrollMessage.gameObject.SetActive(false);
        Localize();
        CheckForGiftFirstTime();
        InvalidateGift();
        // Reset only after ShowDialogOnStart has read it, so a map start with no level played
        // since triggers no level-based dialog.
        GameController.levelNumber = -1;
    }

    /// <summary>
    /// Returns true whenever the level just played is a spell level (5, 27 or 56), even if no
    /// dialog appears, which stops ShowDialogOnStart from trying hat and rate dialogs. The dialog
    /// itself needs at least one star on that level and SetSpellsLearnedCount reporting true.
    /// </summary>
    private bool UnlockSpellsAndShowDialog()
    {
        if (GameController.levelNumber == 5)
        {
            // The dialog shows only when the learned count grows, so a replay does not show it again.
            if (Singleton<LevelManager>.Instance.GetStarsCount(5) > 0 && Singleton<PlayerStatsManager>.Instance.SetSpellsLearnedCount(1))
            {
                spellDialogController.ShowDialog(SpellBoard.Spell.TIME);
            }
            return true;
        }

        if (GameController.levelNumber == 27)
        {
            if (Singleton<LevelManager>.Instance.GetStarsCount(27) > 0 && Singleton<PlayerStatsManager>.Instance.SetSpellsLearnedCount(2))
            {
                spellDialogController.ShowDialog(SpellBoard.Spell.FROST);
            }
            return true;
        }

        if (GameController.levelNumber == 56)
        {
            if (Singleton<LevelManager>.Instance.GetStarsCount(56) > 0 && Singleton<PlayerStatsManager>.Instance.SetSpellsLearnedCount(3))
            {
                spellDialogController.ShowDialog(SpellBoard.Spell.EYE);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the played level equals hatUnlockedAfterLevel, whatever happens next. If
    /// that level has a star and SetMaxHatIndex reports true, the new hat is also equipped and the
    /// hat dialog shown. Example: after a starred level 45, hat 2 is equipped.
    /// </summary>
    private bool CheckHatLevelUp(int hatUnlockedAfterLevel, int hatLevel)
    {
        if (GameController.levelNumber == hatUnlockedAfterLevel)
        {
            if (Singleton<LevelManager>.Instance.GetStarsCount(hatUnlockedAfterLevel) > 0)
            {
                bool levelAdded = Singleton<PlayerStatsManager>.Instance.SetMaxHatIndex(hatLevel);
                if (levelAdded)
                {
                    Singleton<PlayerStatsManager>.Instance.SetHatIndex(hatLevel);
                    hatsDialogController.ShowDialog();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tries each hat level in turn; the first match ends the search, since only one can equal
    /// GameController.levelNumber.
    /// </summary>
    private bool LevelUpHatAndShowDialog()
    {
        if (CheckHatLevelUp(12, 1))
        {
            return true;
        }

        if (CheckHatLevelUp(45, 2))
        {
            return true;
        }

        if (CheckHatLevelUp(70, 3))
        {
            return true;
        }

        if (CheckHatLevelUp(100, 4))
        {
            return true;
        }

        if (CheckHatLevelUp(125, 5))
        {
            return true;
        }

        if (CheckHatLevelUp(150, 6))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows at most one dialog chain: spell first, then hat, then rate. A level match at an
    /// earlier stage skips the later ones.
    /// </summary>
    private void ShowDialogOnStart()
    {
        bool dialogShown = UnlockSpellsAndShowDialog();
        if (!dialogShown)
        {
            dialogShown = LevelUpHatAndShowDialog();
            if (!dialogShown)
            {
                ShowRateDialogIfNeeded();
            }
        }
    }

    private IEnumerator DoAfterPreloadIsHidden()
    {
        yield return new WaitForSeconds(0.5f);
        MusicPlayer.Instance.PlayMenuMusic();
    }

    private void Localize()
    {
        runOutOfScrollMessage.text = LanguageManager.Instance.GetTextValue("map.no_more_scrolls");
    }

    /// <summary>
    /// The act is ceil(level / 50), capped at 20, then lowered until 120 stars per earlier act are
    /// owned. Example: last available level 130 gives ceil(2.6) = 3; with 200 stars, 200 &lt; 240
    /// drops it to 2, and 200 &gt;= 120 keeps 2.
    /// </summary>
    private void PrepareMap() {
        int lastAvailableLevel = Singleton<LevelManager>.Instance.GetLastAvailableLevel();
        int act = Mathf.CeilToInt(lastAvailableLevel / 50f);
        Debug.Log("MapController: prepare map, level = " + lastAvailableLevel + ", act = " + act);
        if (act > 20) {
            act = 20;
        }

        int totalStarsCount = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        // Acts above 5 need no more than the 480 stars that act 5 needs here.
        if (act >= 5 && totalStarsCount < 480) {
            act = 4;
        }
        if (act >= 4 && totalStarsCount < 360) {
            act = 3;
        }
        if (act >= 3 && totalStarsCount < 240) {
            act = 2;
        }
        if (act >= 2 && totalStarsCount < 120) {
            act = 1;
        }

        AddAct(act);
    }

    /// <summary>
    /// Acts only when the level just played is this level and has a star. Glows are given only when
    /// RateDialogController actually shows the dialog.
    /// </summary>
    private void TryToShowRateDialogAfterLevel(int level)
    {
        if (GameController.levelNumber == level && Singleton<LevelManager>.Instance.GetStarsCount(level) > 0)
        {
            bool offerRate = rateDialogController.ShowDialog(level);
            if (offerRate)
            {
                // Three glows for the offer; counters are refreshed so the header shows them.
                Singleton<PlayerStatsManager>.Instance.AddGlowsCount(3);
                InvalidateInventoryCounters();
            }
        }
    }

    /// <summary>
    /// Only the call matching GameController.levelNumber can do anything.
    /// </summary>
    private void ShowRateDialogIfNeeded()
    {
        TryToShowRateDialogAfterLevel(6);
        TryToShowRateDialogAfterLevel(17);
    }

    /// <summary>
    /// With the fallback, a last available level beyond this act is clamped to the act's final
    /// level, e.g. level 130 in act 2 becomes 100, so the lookup targets a point that exists in
    /// this act.
    /// </summary>
    private RectTransform FindLastAvailableLevelPoint(int act, bool fallbackToTheLastLevelIfNotFound)
    {
        int level = Singleton<LevelManager>.Instance.GetLastAvailableLevel();
        if (fallbackToTheLastLevelIfNotFound && level > (act * 50)) {
            level = act * 50;
        }

        Debug.Log("FindLastAvailableLevelPoint, level = " + level + ", fallback: " + fallbackToTheLastLevelIfNotFound);
        return FindLevelPoint(level);
    }

    /// <summary>
    /// Matches direct children of pointsContainer by name against the level number as text. Returns
    /// null when the current act has no such point.
    /// </summary>
    private RectTransform FindLevelPoint(int level)
    {
        String levelName = level.ToString();
        RectTransform point = null;
        foreach (Transform child in pointsContainer.transform)
        {
            if (levelName.Equals(child.name))
            {
                point = child.GetComponent<RectTransform>();
                break;
            }
        }
        
        if (point == null)
        {
            Debug.LogWarning("MapController: no point found with name " + levelName);
            return null;
        }

        return point;
    }

    /// <summary>
    /// Uses no fallback, so the bounce happens only when the last available level lies in the shown
    /// act; otherwise the lookup fails and it just logs.
    /// </summary>
    private void BounceCurrentActiveLevel(int act)
    {
        RectTransform point = FindLastAvailableLevelPoint(act, false);
        if (point == null)
        {
            Debug.LogWarning("BounceCurrentActiveLevel, can't find last available level point");
            return;
        }

        LevelPointScript levelPointScript = point.GetComponent<LevelPointScript>();
        if (levelPointScript == null)
        {
            Debug.LogWarning("MapController: no LevelPointScript in point " + point.name);
            return;
        }

        levelPointScript.GlowBounceAsCurrentActiveLevel();
    }

    private RectTransform FindCanvas()
    {
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        RectTransform canvasRect = null;
        if (canvas != null)
        {
            canvasRect = canvas.GetComponent<RectTransform>();
        }
        return canvasRect;
    }

    /// <summary>
    /// Moves the map so the target point sits mid-screen, only when the point is above the middle,
    /// and never past the map's top edge.
    /// </summary>
    private void ScrollToTheLastAvailableLevel(int act)
    {
        RectTransform point = FindLastAvailableLevelPoint(act, true);
        if (point == null)
        {
            Debug.LogWarning("ScrollToTheLastAvailableLevel, can't find last available level point");
            return;
        }

        // Falls back to Screen.height when no object tagged Canvas is found.
        float canvasHeight;
        RectTransform canvasRect = FindCanvas();
        if (canvasRect != null)
        {
            canvasHeight = canvasRect.rect.height;
        }
        else
        {
            canvasHeight = Screen.height;
            Debug.LogError("MapController: no object with tag Canvas, scroll to last point failed");
        }

        // Example: canvas height 1000 gives middle 500; a point at y 1800 gives offset -1300. With
        // a 3000-high map the lower bound is -2000, so -1300 stands, while a point at 2800 (-2300)
        // is clamped to -2000.
        float middlePointY = canvasHeight / 2f;
        Vector2 pointPosition = point.anchoredPosition;
        float pointY = pointPosition.y;

        if (pointY > middlePointY)
        {
            float y = middlePointY - pointY;

            float minMapYPosition = -(map.rect.height - canvasHeight);
            if (y < minMapYPosition)
            {
                y = minMapYPosition;
            }

            Vector2 newMapPosition = map.anchoredPosition;
            newMapPosition.y = y;
            map.anchoredPosition = newMapPosition;
            Debug.Log("MapController: map offset is " + y + " px");
        }
        else
        {
            Debug.Log("MapController: level point fits the screen, middle point = " + middlePointY + ", point y = " + pointY);
        }
    }

    /// <summary>
    /// Refreshes the header counters from PlayerStatsManager; each text is optional.
    /// </summary>
    public void InvalidateInventoryCounters()
    {
        if (scrollsCountText != null)
        {
            scrollsCountText.text = Singleton<PlayerStatsManager>.Instance.GetScrollsCount().ToString();
        }

        if (glowsCountText != null)
        {
            glowsCountText.text = Singleton<PlayerStatsManager>.Instance.GetGlowsCount().ToString();
        }
    }

    private void LoadMenu() {
        preloadImage.TransitionOut();
        Application.LoadLevel("menu");
    }
    
    public void OnBackButtonClicked() {
        Debug.Log("MapController: on back key pressed");
        MusicPlayer.Instance.PlayButtonClick();
        LoadMenu();
    }

    /// <summary>
    /// Escape goes to the choose-level dialog first; only when it does not consume the key does the
    /// map go back to the menu.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool consumed = chooseLevelDialogController.OnBackKeyPressed();
            Debug.Log("on back key pressed, consumed by dialog: " + consumed);
            if (!consumed)
            {
                OnBackButtonClicked();
            }
        }
    }

    /// <summary>
    /// The level's scrolls, as reported by LevelTaskManager, are taken before loading, with a minus
    /// animation. Loading starts whether or not any were used.
    /// </summary>
    public void OnLevelStartClicked(int levelNumber)
    {
        Debug.Log("MapController: starting game for level " + levelNumber);
        int scrollsUsed = Singleton<LevelTaskManager>.Instance.GetScrollsUsed(levelNumber);
        if (scrollsUsed > 0) {
            Singleton<PlayerStatsManager>.Instance.AddScrollsCount(-scrollsUsed);
            InvalidateInventoryCounters();
            minusScrollAnimation.Show(-scrollsUsed);
        }
        StartCoroutine(LoadGameLevelAsync(levelNumber));
    }

    /// <summary>
    /// Waits 0.6 s, runs the preload fade, waits 0.5 s more, then stores the level in
    /// GameController.levelNumber, which the next map Start reads to choose dialogs.
    /// </summary>
    private IEnumerator LoadGameLevelAsync(int levelNumber)
    {
        yield return new WaitForSeconds(0.6f);
        preloadImage.TransitionOut();
        yield return new WaitForSeconds(0.5f);
        GameController.levelNumber = levelNumber;
        GamePreloadController.LoadGameScene();
    }

    /// <summary>
    /// With at least one scroll the choose-level dialog opens. With none, the out-of-scrolls
    /// message shows (one at a time) with an analytics event, and the gift is unlocked the first
    /// time this happens.
    /// </summary>
    public void OnLevelClickedOnMap(int levelNumber)
    {
        MusicPlayer.Instance.PlayButtonClick();
        Debug.Log("level " + levelNumber + " was clicked on map");
        int scrollsCount = Singleton<PlayerStatsManager>.Instance.GetScrollsCount();
        if (scrollsCount > 0)
        {
            chooseLevelDialogController.ShowDialog(this, levelNumber);
        }
        else
        {
            if (!popUpMessageAnimation)
            {
                popUpMessageAnimation = true;
                StartCoroutine(ShowRunOutOfScrollsMessage());
                TrackEvent("items", "no_more_scrolls", levelNumber);
            }
            ShowGiftFirstTimeIfNeverShown();
        }
    }

    /// <summary>
    /// Does its work at most once per player. The first-time flag is set together with gift
    /// availability, and the gift icon is refreshed.
    /// </summary>
    private void ShowGiftFirstTimeIfNeverShown()
    {
        bool shownFirstTime = Singleton<PlayerStatsManager>.Instance.IsGiftShownFirstTime();
        if (!shownFirstTime)
        {
            Singleton<PlayerStatsManager>.Instance.SetGiftShownFirstTime(true);
            Singleton<PlayerStatsManager>.Instance.SetGiftAvailable(true);
            InvalidateGift();
        }
    }

    /// <summary>
    /// Fades the message in over 0.5 s, holds it 3 s and fades it out over 0.5 s. It then hides the
    /// message and clears popUpMessageAnimation.
    /// </summary>
    private IEnumerator ShowRunOutOfScrollsMessage()
    {
        CanvasGroup group = runOutOfScrollMessage.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        runOutOfScrollMessage.gameObject.SetActive(true);
        float duration = 0.5f;
        float elapsed = 0;
        float start = Time.time;

        while (elapsed < duration)
        {
            elapsed = Time.time - start;
            float alpha = elapsed / duration;
            group.alpha = alpha;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(3f);

        elapsed = 0;
        start = Time.time;

        while (elapsed < duration)
        {
            elapsed = Time.time - start;
            float alpha = elapsed / duration;
            group.alpha = (1 - alpha);
            yield return new WaitForEndOfFrame();
        }
        // The loop's last alpha depends on frame timing, so it is forced to zero here.
        group.alpha = 0f;

        runOutOfScrollMessage.gameObject.SetActive(false);
        popUpMessageAnimation = false;
    }

    public void OnAddScrollsButtonClick()
    {
        MusicPlayer.Instance.PlayButtonClick();
        InvalidateInventoryCounters();
        scrollsDialogController.ShowDialog(this);
    }

    public void OnAddGlowsButtonClick()
    {
        MusicPlayer.Instance.PlayButtonClick();
        InvalidateInventoryCounters();
        hintsDialogController.ShowDialog(this);
    }

    /// <summary>
    /// Sends nothing in debug builds or the Windows editor. On Android, with a GoogleAnalyticsV4
    /// reference, it also logs under category map. Unity Analytics gets a custom event with key
    /// mapped to value.
    /// </summary>
    private void TrackEvent(String eventName, String key, int value)
    {
        if (Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        Debug.Log("MapController: event logged " + key);

        if (Application.platform == RuntimePlatform.Android && googleAnalytics != null)
        {
            googleAnalytics.LogEvent("map", eventName, key, value);
        }

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(key, value);
        Analytics.CustomEvent(eventName, dict);
    }

    public void OnPurchaseCompleted()
    {
        InvalidateInventoryCounters();
    }

    /// <summary>
    /// Acts 1 to 5 have their own prefabs. Higher acts alternate the loop prefabs: even acts use
    /// the first, odd acts the second. Only acts 1 and 2 set the canvas render mode; others keep
    /// the current one.
    /// </summary>
    private void AddAct(int actNumber)
    {
        switch (actNumber)
        {
            case 1:
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                AddAct(1, act1Prefab);
                break;
            case 2:
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                AddAct(2, act2Prefab);
                break;
            case 3:
                AddAct(3, act3Prefab);
                break;
            case 4:
                AddAct(4, act4Prefab);
                break;
            case 5:
                AddAct(5, act5Prefab);
                break;
            default:
                if (actNumber % 2 == 0)
                {
                    AddAct(actNumber, actLoop1Prefab);
                } else
                {
                    AddAct(actNumber, actLoop2Prefab);
                }
                break;
        }
    }



    /// <summary>
    /// Replaces the shown act with a new instance of prefab. The old child is remembered, the
    /// container reset to the top and emptied, and the new act sized and parented. Next
    /// pointsContainer is taken from it. Only then come scroll, bounce and icons, which all search
    /// pointsContainer.
    /// </summary>
    private void AddAct(int actNumber, GameObject prefab)
    {
        GameObject prevMap = null;
        if (map.transform.childCount > 0)
        {
            Transform mapGO = map.transform.GetChild(0);
            prevMap = mapGO.gameObject;
        }

        map.anchoredPosition = new Vector2(0, 0);
        // Detaching empties the container at once, since Destroy below only takes effect at the
        // end of the frame.
        map.transform.DetachChildren();

        GameObject actMapGo = Instantiate(prefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        RectTransform actMapGoRect = actMapGo.GetComponent<RectTransform>();
        RectTransform parentRect = map.GetComponent<RectTransform>();
        // The container takes the act's height, which ScrollToTheLastAvailableLevel uses for its
        // scroll limit.
        parentRect.sizeDelta = new Vector2(parentRect.sizeDelta.x, actMapGoRect.sizeDelta.y);
        MapAct mapActScript = actMapGo.GetComponent<MapAct>();
        mapActScript.SetActNumber(actNumber);
        mapActScript.SetMapController(this);
        mapActScript.SetMapScrollContainer(map);
        actMapGo.transform.parent = map.transform;
        actMapGo.transform.localPosition = new Vector3(0, actMapGoRect.sizeDelta.y / 2f, 0);
        actMapGo.transform.localScale = new Vector3(1, 1, 1);
        pointsContainer = mapActScript.pointsContainer;

        ScrollToTheLastAvailableLevel(actNumber);
        BounceCurrentActiveLevel(actNumber);

        if (prevMap != null)
        {
            Debug.Log("MapController: old map destroyed");
            Destroy(prevMap);
        }

        int lastSolvedLevel = Singleton<LevelManager>.Instance.GetLastSolvedLevel();
        Debug.Log("MapController: last level = " + lastSolvedLevel);

        // Tells the act how many levels count as solved, from LevelManager.
        mapActScript.SetActiveLevelsCount(lastSolvedLevel);

        AddAdditionalIcons(actNumber);
    }

    /// <summary>
    /// Puts a copy of prefab at the centre of each listed level point. It skips levels with no
    /// point in this act and levels already starred, whose bonus is taken.
    /// </summary>
    private void AddItemToLevels(GameObject prefab, int[] levels)
    {
        RectTransform level;
        foreach (int l in levels)
        {
            level = FindLevelPoint(l);
            if (level == null)
            {
                Debug.Log("MapController: didn't find a point for the level " + l);
                continue;
            }

            if (Singleton<LevelManager>.Instance.GetStarsCount(l) > 0)
            {
                Debug.Log("MapController: already got this bonus " + l);
                continue;
            }

            GameObject i = Instantiate(prefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
            i.SetActive(true);
            i.transform.SetParent(level);
            i.transform.localPosition = new Vector3(0, 0, 0);
            i.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// These lists match the levels in CheckHatLevelUp and UnlockSpellsAndShowDialog, so an icon
    /// marks a bonus still to earn.
    /// </summary>
    private void AddAdditionalIcons(int act)
    {
        int[] hatAvailableLevels = {12, 45, 70, 100, 125, 150};
        AddItemToLevels(hatIconPrefab, hatAvailableLevels);

        int[] spellAvailableLevels = {5, 27, 56};
        AddItemToLevels(bookIconPrefab, spellAvailableLevels);
    }

    /// <summary>
    /// Entry to acts above 5 needs a last available level above (n - 1) * 50 and round(1.2 * 2 * (n
    /// - 1) * 50) = 120 * (n - 1) stars. Example: act 6 needs level above 250 and 600 stars.
    /// Failing either shows the matching next-act dialog.
    /// </summary>
    public void OnGoToLoopedAct(int actNumber)
    {
        if (Singleton<LevelManager>.Instance.GetLastAvailableLevel() <= (actNumber - 1) * 50)
        {
            nextActDialogController.ShowDialogSolveLevel(this, ((actNumber - 1) * 50));
            Debug.Log("MapController: OnGoToLoopedAct, not enought levels solved");
            return;
        }

        int totalStarsCount = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        Debug.Log("MapController: OnGoToLoopedAct, total stars count = " + totalStarsCount);
        int requiredStars = Mathf.RoundToInt(1.2f * 2 * (actNumber - 1) * 50f);
        if (totalStarsCount >= requiredStars)
        {
            AddAct(actNumber);
        }
        else
        {
            nextActDialogController.ShowDialogMoreStars(this, requiredStars);
        }
    }

    /// <summary>
    /// The act 2 to 5 buttons share one gate, a level above 50 * (n - 1) and 120 * (n - 1) stars;
    /// act 5 needs a level over 200 and 480 stars.
    /// </summary>
    public void OnGoToFifthActPressed()
    {
        if (Singleton<LevelManager>.Instance.GetLastAvailableLevel() <= 200)
        {
            nextActDialogController.ShowDialogSolveLevel(this, 200);
            Debug.Log("MapController: OnGoToFifthActPressed, not enought levels solved");
            return;
        }

        int totalStarsCount = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        Debug.Log("MapController: OnGoToFifthActPressed, total stars count = " + totalStarsCount);
        if (totalStarsCount >= 480)
        {
            AddAct(5);
        }
        else
        {
            nextActDialogController.ShowDialogMoreStars(this, 480);
        }
    }

    /// <summary>
    /// Act 4 needs a level over 150 and 360 stars.
    /// </summary>
    public void OnGoToFourthActPressed()
    {
        if (Singleton<LevelManager>.Instance.GetLastAvailableLevel() <= 150)
        {
            nextActDialogController.ShowDialogSolveLevel(this, 150);
            Debug.Log("MapController: OnGoToFourthActPressed, not enought levels solved");
            return;
        }

        int totalStarsCount = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        Debug.Log("MapController: OnGoToFourthActPressed, total stars count = " + totalStarsCount);
        if (totalStarsCount >= 360)
        {
            AddAct(4);
        }
        else
        {
            nextActDialogController.ShowDialogMoreStars(this, 360);
        }
    }

    /// <summary>
    /// Act 3 needs a level over 100 and 240 stars.
    /// </summary>
    public void OnGoToThirdActPressed()
    {
        if (Singleton<LevelManager>.Instance.GetLastAvailableLevel() <= 100)
        {
            nextActDialogController.ShowDialogSolveLevel(this, 100);
            Debug.Log("MapController: OnGoToThirdActPressed, not enought levels solved");
            return;
        }

        int totalStarsCount = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        Debug.Log("MapController: OnGoToThirdActPressed, total stars count = " + totalStarsCount);
        if (totalStarsCount >= 240)
        {
            AddAct(3);
        } else
        {
            nextActDialogController.ShowDialogMoreStars(this, 240);
        }
    }

    /// <summary>
    /// Act 2 needs a level over 50 and 120 stars.
    /// </summary>
    public void OnGoToSecondActPressed()
    {
        if (Singleton<LevelManager>.Instance.GetLastAvailableLevel() <= 50)
        {
            nextActDialogController.ShowDialogSolveLevel(this, 50);
            Debug.Log("MapController: OnGoToSecondActPressed, not enought levels solved");
            return;
        }

        int totalStarsCount = Singleton<LevelManager>.Instance.GetTotalStarsCount();
        Debug.Log("MapController: OnGoToSecondActPressed, total stars count = " + totalStarsCount);
        if (totalStarsCount >= 120)
        {
            AddAct(2);
        } else
        {
            nextActDialogController.ShowDialogMoreStars(this, 120);
        }
    }

    /// <summary>
    /// The first act opens with no checks.
    /// </summary>
    public void OnGoToFirstActPressed()
    {
        AddAct(1);
    }

    /// <summary>
    /// False once MAX_FREE_ITEMS ads were started this session; otherwise it follows whether the
    /// rewardedVideo placement is ready.
    /// </summary>
    public bool IsRewardedAdReady()
    {
        if (sFreeItemsRetrieved >= MAX_FREE_ITEMS)
        {
            return false;
        }
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowFreeHintsOffer(RewardType rewardType)
    {
        this.rewardType = rewardType;
        freeHintsDialogController.ShowDialog(this, rewardType);
    }

    /// <summary>
    /// Counts the ad when it starts, so skipped or failed ads also use up the allowance. The
    /// outcome arrives in HandleShowResult.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            ++sFreeItemsRetrieved;
        }
    }

    /// <summary>
    /// Only a finished ad pays: one glow or one scroll, by rewardType.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("HandleShowResult: The ad was successfully shown.");
                if (rewardType == RewardType.HINTS)
                {
                    Debug.Log("HandleShowResult: Free glows added");
                    Singleton<PlayerStatsManager>.Instance.AddGlowsCount(1);
                } else if (rewardType == RewardType.SCROLLS)
                {
                    Debug.Log("HandleShowResult: Free scrolls added");
                    Singleton<PlayerStatsManager>.Instance.AddScrollsCount(1);
                }
                InvalidateInventoryCounters();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Players past level 12 get the gift unlocked once, on a map start.
    /// </summary>
    private void CheckForGiftFirstTime()
    {
        if (Singleton<LevelManager>.Instance.GetLastAvailableLevel() > 12)
        {
            ShowGiftFirstTimeIfNeverShown();
        }
    }

    /// <summary>
    /// Shows the gift icon exactly when PlayerStatsManager marks it available.
    /// </summary>
    private void InvalidateGift()
    {
        bool giftAvailable = Singleton<PlayerStatsManager>.Instance.IsGiftAvailable();
        gift.gameObject.SetActive(giftAvailable);
    }

    /// <summary>
    /// Availability is cleared after the bonus dialog opens; counters are refreshed in case the
    /// bonus changed them.
    /// </summary>
    public void OnGiftCollected()
    {
        dailyBonusDialogController.ShowDialog();
        Singleton<PlayerStatsManager>.Instance.SetGiftAvailable(false);
        InvalidateGift();
        InvalidateInventoryCounters();
    }
}
