/*
 * Runs one level of a timed word-search game. Layers of letters and hidden words come from
 * WordPlacer and are shown one target word at a time, while Update drives the countdown every
 * frame. A finished drag on GameField arrives in OnSelection, or in OnSelectionCleared when the
 * drag ends without a match; it is matched against the target with recovery for near-miss drags,
 * then scored and erased, and the emptied cells are refilled from the next layer before the next
 * word is chosen. Bonus letters, mana points and three spells feed back into the timer and score,
 * and the LevelTaskManager task type (WORDS, SCORE or BONUS) sets the time limit, the lives and
 * the victory rule. Start must run StartGame before the delayed PostStart; victory or loss then
 * leads through coroutine chains to a dialog, an optional interstitial ad and the map scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;
using UnityEngine.Analytics;

/// <summary>
/// Receives word selections and taps from GameField through Game.WordSelectionListener, and spell
/// casts from SpellBoard; Start registers this object with both.
/// </summary>
public class GameController : MonoBehaviour, Game.WordSelectionListener, SpellBoard.SpellBoardListener
{

    private const bool GA_TRACK_EVENTS    = true;

    /// <summary>
    /// Upper bound for lives when AfterVictoryAnimation hands out extra lives; StartGame itself
    /// resets lives with the literal 3.
    /// </summary>
    private const int START_LIVES_COUNT = 3;
    /// <summary>
    /// Used only by ChooseGridSize, so the field and bonusPointToLayerMatrix are always 9 by 9.
    /// </summary>
    private const int PREFFERED_COLUMNS = 9;
    private const int PREFFERED_ROWS    = 9;

    /// <summary>
    /// When true in a debug build, every new target word on ordinary levels is highlighted 1.6 s
    /// after it is set; StartGame forces it off in release builds.
    /// </summary>
    private bool DEBUG_HIGHTLIGHT_WORDS = false;

    /// <summary>
    /// Static, so it keeps its value across scene loads. Level 1 is the tutorial, levels 2, 3 and 5
    /// run their own tutorial steps, and levels 1, 2, 6 and 17 never show ads.
    /// </summary>
    public static int levelNumber = 8;

    public GameField             gameField;
    public LevelProgress         levelProgressView;
    public ProgressBar           timeProgressBar;
    public ProgressBar           futureTimeProgressBar;
    public Image                 timeBonusArea;
    public Text                  timeBonusText, scoreBonusText;
    public GameScore             gameScoreView;
    public LivesView             livesView;
    public CylindersText         wordToFind;
    public Animator              owl;
    public PreloadImage          preloadImage;
    public Level1Skin            scrollSkinLevel1;
    public Level3Skin            scrollSkinLevel3;
    public Level4Skin            scrollSkinLevel4;
    public TimerFire             timerFire;
    public Image                 frozenTimeBarBySpell;
    public VictoryDialogController  victoryDialogController;
    public LoseDialogController     loseDialogController;
    public PauseDialogController    pauseDialogController;
    public ObjectiveController      objectiveController;
    public Tutorial                 tutorial;
    public SpellBoard spellBoard;
    public GameObject lightBeam;
    public GlowWormsJar jar;
    public GoogleAnalyticsV4 googleAnalytics;

    /// <summary>
    /// Played in turn, one per found word, through owlAnimationIndex.
    /// </summary>
    private string[] OWL_HAPPY_ANIMATIONS = new string[] { "OwlHappy", "OwlHappy2", "OwlHappy3" };

    /// <summary>
    /// Set by ChooseGridSize. Grid lookups index [y][x], with rows as the outer dimension.
    /// </summary>
    private int rows, columns;
    /// <summary>
    /// timeLimit is the full bar in seconds and timeLeft counts down from it in ProcessTimer.
    /// timeWhenWordWasSet is the Time.time of the first available frame after a new word was set;
    /// word scoring and the bonus window both measure from it.
    /// </summary>
    private float          timeLimit, timeLeft, timeWhenWordWasSet;
    /// <summary>
    /// Set by NextWordToFind and cleared by ProcessTimer on the first frame the field is available,
    /// so that time spent in animations or pauses is not charged to the new word.
    /// </summary>
    private bool           startMeasureTimeSinceWordSet = false;
    /// <summary>
    /// True from a found word until ClearSelectionAfterDelay runs 0.2 s later. While it is set,
    /// OnSelection and OnSelectionCleared drop all input, so one drag cannot be counted twice.
    /// </summary>
    private bool           wordWasFoundAndClearSelectionScheduled = false;
    private int            lives = START_LIVES_COUNT;
    /// <summary>
    /// Queue of layers still waiting, with index 0 being the next to become active. activeLayer
    /// holds the letters, the remaining words and the word positions of the layer in play.
    /// </summary>
    private List<WordPlacerResult> gameFieldLayers;
    private WordPlacerResult activeLayer = null;
    private string         word;
    private int            wordsFound;
    /// <summary>
    /// pause makes IsGameFieldAvailable false, which stops the whole game loop in ProcessTimer.
    /// timeForceStop stops only the countdown, and the tutorials use it.
    /// </summary>
    private bool           pause = false, timeForceStop = false;
    /// <summary>
    /// True while AnimateTimerResetToFull runs. It blocks the field and the per-frame timer redraw
    /// so they do not fight the animation.
    /// </summary>
    private bool           progressBarAnimation = false;
    private bool           hintAnimation = false;
    /// <summary>
    /// Guards the one-time tutorial messages in ProcessTimer; PostStart resets it to false.
    /// </summary>
    private bool           afterStart;
    /// <summary>
    /// Grows by one entry per found word and is read only by PrintAndSendFoundWordsStatistics.
    /// </summary>
    private List<WordFoundStatistic> wordFoundStatistics = new List<WordFoundStatistic>();

    /// <summary>
    /// Maps a grid cell [y][x] to the layer whose word carries a bonus letter there, so that
    /// collecting the letter can clear that layer's hasBonus flag.
    /// </summary>
    private WordPlacerResult[][] bonusPointToLayerMatrix;
 
    /// <summary>
    /// Record of one found word: the seconds since the word was set, and the direction of the
    /// selection.
    /// </summary>
    private class WordFoundStatistic {
        public enum Direction { HORIZONTAL, VERTICAL, HORIZONTAL_INVERSED, VERTICAL_INVERSED };
        public float time;
        public Direction direction;
        public string word;

        public WordFoundStatistic(string word, float time, Vector2 start, Vector2 end) {
            this.word = word;
            this.time = time;
            // Compares whole-number rows. Start (1,3) and end (4,3) give HORIZONTAL. Start (2,5)
            // and end (2,1) differ in y and start.y is larger, so the result is VERTICAL. A
            // one-cell selection has equal y and no smaller start.x, so it counts as
            // HORIZONTAL_INVERSED.
            if ((int)start.y == (int)end.y) {
                if (start.x < end.x) {
                    direction = Direction.HORIZONTAL;
                }
                else {
                    direction = Direction.HORIZONTAL_INVERSED;
                }
            }
            else {
                if (start.y < end.y) {
                    direction = Direction.VERTICAL_INVERSED;
                } else {
                    direction = Direction.VERTICAL;
                }
            }
            Debug.Log("Found in " + time + " ms, direction is " + direction);
        }
    }

    // Score & Time bar
    private int            wordsToFindCount            = 0;
    /// <summary>
    /// StartGame sets only the goal that matches the level's task type; the other goals stay 0.
    /// </summary>
    private int            scorePointsTask             = 0;
    private int            earnBonusLettersTask        = 0;
    private int            score                       = 0;
    /// <summary>
    /// Points to scoreBonusText for WORDS tasks and to timeBonusText otherwise; StartGame makes the
    /// choice.
    /// </summary>
    private Text           bonusText;
    /// <summary>
    /// Incremented in OnBonusLetterCollected, both for letters found inside a word and for tapped
    /// letters.
    /// </summary>
    private int            bonusLettersCollected       = 0;
    private int            owlAnimationIndex           = 0;
    /// <summary>
    /// Seconds after a word is set during which finding it places a new bonus letter. It starts
    /// from GetBonusAreaTime(level, 0, 0) and is recomputed after each found word.
    /// </summary>
    private float          bonusAreaTime               = 0f;
    /// <summary>
    /// One point per collected bonus letter, capped by GetMaxManaValue. Spells spend it, and
    /// AfterVictoryAnimation turns any remainder into bonus letters.
    /// </summary>
    private int            manaPoints                  = 0;
    private bool           frozen                      = false;
    /// <summary>
    /// Set from ad callbacks and consumed by Update on the main thread.
    /// </summary>
    private bool           mapTransitionRequest        = false;

    private InterstitialAd interstitial;

    /// <summary>
    /// Takes the spell's cost off the mana, clamping at zero (2 points with a cost of 3 leaves 0),
    /// updates the orb and then applies the spell's effect.
    /// </summary>
    void SpellBoard.SpellBoardListener.OnSpellCasted(int manaPointsUsed, SpellBoard.Spell spell) {
        if (manaPoints <= manaPointsUsed) {
            manaPoints = 0;
        } else {
            manaPoints -= manaPointsUsed;
        }
        spellBoard.SetManaValue(manaPoints);
        MusicPlayer.Instance.PlaySpellClicked();

        switch (spell) {
            case SpellBoard.Spell.TIME:
                TrackEvent("spell", "sandclock", levelNumber);
                timerFire.PlayFireRunAnimation();
                // The bonus area is placed with the full limit as its target because the timer is
                // about to be refilled. The coroutine is started before timeLeft changes so that
                // it animates from the old value.
                PlaceBonusAreaOnTimeProgressBar(bonusAreaTime, timeLimit);
                StartCoroutine (AnimateTimerResetToFull(timeLeft, timeLimit));
                timeLeft = timeLimit;
                break;
            case SpellBoard.Spell.EYE:
                TrackEvent("spell", "eye", levelNumber);
                StartCoroutine(AnimateLightBeam());
                break;
            case SpellBoard.Spell.FROST:
                TrackEvent("spell", "frost", levelNumber);
                // Refills the timer and sets frozen. ProcessTimer skips the countdown while frozen
                // is set, until Defrost clears it after GetFrostTime seconds.
                ResetTimerToFull();
                StartCoroutine(AnimateFrozenTimeBar(true));
                frozen = true;
                StartCoroutine(Defrost());
                break;
        }
    }

    /// <summary>
    /// While true, the field counts as unavailable and input is off.
    /// </summary>
    public void SetHintAnimationInProgress(bool hintAnimation) {
        this.hintAnimation = hintAnimation;
        gameField.SetInputEnabled(!hintAnimation);
    }

    /// <summary>
    /// False while any animation runs, while paused, or while the field or the word display reports
    /// that it is not ready. It gates both the timer and glow-worm hints.
    /// </summary>
    public bool IsGameFieldAvailable() {
        bool result = hintAnimation || progressBarAnimation || pause || !gameField.IsGameFieldReady() || !wordToFind.IsCylindersTextReady();
        return !result;
    }

    /// <summary>
    /// Spends one glow worm to solve the current target as if the player had selected it.
    /// </summary>
    public void OpenHintByGlowWorm() {
        if (!IsGameFieldAvailable()) {
            return;
        }
        int glowWormsCount = Singleton<PlayerStatsManager>.Instance.GetGlowsCount();
        // With no glow worms left, the jar is only redrawn and nothing is solved.
        if (glowWormsCount <= 0) {
            jar.Invalidate();
            return;
        }

        if (!Singleton<PlayerStatsManager>.Instance.IsHintsTutorialPassed()) {
            Singleton<PlayerStatsManager>.Instance.SetHintsTutorialPassed(true);
        }

        // During the hints tutorial, this restores the input and the timer that ShowHintsTutorial
        // stopped.
        if (tutorial.IsHintsTutorialInProgress()) {
            gameField.SetInputEnabled(true);
            timeForceStop = false;
            tutorial.ShowHintsTutorialStep2();
        }

        // words[0] is the current target, because NextWordToFind always takes words[0] and found
        // words are removed from the list.
        word = activeLayer.words[0];
        var position = activeLayer.wordPosition[word];
        var start = position[0];
        // Takes the end cell at word.Length - 1, which relies on the position list having one cell
        // per letter.
        var end = position[word.Length - 1];

        // Runs the full OnSelection path, so the scoring, erasing, bonus and victory checks all
        // apply before the glow worm is deducted.
        OnSelection(word, start, end);

        Singleton<PlayerStatsManager>.Instance.SetGlowsCount(glowWormsCount - 1);
        jar.Invalidate();
    }

    /// <summary>
    /// Animation for the EYE spell. The beam fades in over 0.2 s while sliding 2 units diagonally
    /// onto the first letter, then steps over each letter 0.15 s apart, and finally fades out over
    /// 0.3 s.
    /// </summary>
    private IEnumerator AnimateLightBeam() {
        var position = activeLayer.wordPosition[word];

        Vector3 beamStartPosition = gameField.GetLetterCoords(position[0]);
        float offsetValue = 2;
        float offsetY = offsetValue;
        float offsetX;
        // Column 4 or higher puts the beam's start offset at +2 in x with a -45 degree tilt; lower
        // columns use -2 and +45.
        if (position[0].x >= 4) {
            offsetX = offsetValue;
            lightBeam.transform.localRotation = Quaternion.Euler(0, 0, -45);
        } else {
            offsetX = -offsetValue;
            lightBeam.transform.localRotation = Quaternion.Euler(0, 0, 45); 
        }
        float startX = beamStartPosition.x + offsetX;
        float startY = beamStartPosition.y + offsetY;

        var group = lightBeam.GetComponent<UnityEngine.CanvasGroup>();
        group.alpha = 0;

        lightBeam.transform.position = new Vector3(startX, startY, 0);
        lightBeam.SetActive(true);
        
        float duration = 0.2f; // duration of the fade
        float elapsed = 0.0f;
        float start = Time.time;

        Vector3 v = new Vector3();
        v.z = 0;

        // elapsed is measured before use, so progress can pass 1 on the last frame; the alpha and
        // position are snapped to exact values after the loop.
        while (elapsed < duration){
            elapsed = Time.time - start;
            float progress = elapsed / duration;
            group.alpha = progress;

            float x = startX - offsetX * progress;
            float y = startY - offsetY * progress;

            v.x = x;
            v.y = y;
            lightBeam.transform.position = v;

            yield return new WaitForEndOfFrame();
        }
        group.alpha = 1;
        v.x = beamStartPosition.x;
        v.y = beamStartPosition.y;
        lightBeam.transform.position = v;

        MusicPlayer.Instance.PlaySpellCast1();
        yield return new WaitForSeconds(0.2f);

        foreach (Vector2 point in position) {
            yield return new WaitForSeconds(0.15f);
            
            // Each letter the beam passes is also highlighted, so the hint stays visible after the
            // beam is gone.
            gameField.DebugHightlight(point);
            var beamPosition = gameField.GetLetterCoords(point);
            gameField.LightBeamEffectOnLetter(point);
            lightBeam.transform.position = new Vector3(beamPosition.x, beamPosition.y, 0);
        }

        yield return new WaitForSeconds(0.2f);
        
        duration = 0.3f; // duration of the fade
        elapsed = 0.0f;
        start = Time.time;
        
        while (elapsed < duration){
            elapsed = Time.time - start;
            float progress = elapsed / duration;
            group.alpha = 1 - progress;
            yield return new WaitForEndOfFrame();
        }
        lightBeam.SetActive(false);
    }

    /// <summary>
    /// Emits a fixed burst of 30 particles from the frozen bar's particle system.
    /// </summary>
    private void FrostParticlesBurst() {
        var fill = frozenTimeBarBySpell.GetComponent<FrozenTimeBar>();
        fill.particles.Emit(30);
    }

    /// <summary>
    /// With fadeIn true, the alpha goes from 0 to 1 over 0.6 s and the bar stays active. With
    /// false, it goes from 1 to 0 and the bar is then deactivated. The sound and the particle burst
    /// play in both cases.
    /// </summary>
    private IEnumerator AnimateFrozenTimeBar(bool fadeIn) {
        MusicPlayer.Instance.PlaySpellCast2();
        FrostParticlesBurst();

        float duration = 0.6f; // duration of the fade
        float elapsed = 0.0f;
        float start = Time.time;

        var c = frozenTimeBarBySpell.color;
        c.a = fadeIn ? 0 : 1;
        frozenTimeBarBySpell.color = c;
        frozenTimeBarBySpell.gameObject.SetActive(true);

        while (elapsed < duration){
            elapsed = Time.time - start;
            float progress = elapsed / duration;
            float alpha = fadeIn ? progress : 1 - progress;
            c = frozenTimeBarBySpell.color;
            c.a = alpha;
            frozenTimeBarBySpell.color = c;
            yield return new WaitForEndOfFrame();
        }
        c = frozenTimeBarBySpell.color;
        c.a = fadeIn ? 1 : 0;
        frozenTimeBarBySpell.color = c;
        frozenTimeBarBySpell.gameObject.SetActive(fadeIn);
    }

    /// <summary>
    /// Waits the frost duration, which is a whole number of seconds, before letting the countdown
    /// resume and fading the frost out.
    /// </summary>
    private IEnumerator Defrost() {
        int delay = Singleton<LevelTaskManager>.Instance.GetFrostTime();
        yield return new WaitForSeconds(delay);
        frozen = false;
        StartCoroutine(AnimateFrozenTimeBar(false));
    }

    /// <summary>
    /// The sound plays even at the cap; mana then stays at max and the orb is not updated.
    /// </summary>
    private void AddManaPoint() {
        MusicPlayer.Instance.PlayManaPointAdded();

        int max = Singleton<LevelTaskManager>.Instance.GetMaxManaValue();
        if (manaPoints >= max) {
            return;
        }
        ++manaPoints;
        spellBoard.SetManaValue(manaPoints);
    }

    /// <summary>
    /// Clears the owning layer's hasBonus flag so that PlaceNewBonus may use that layer again. It
    /// also advances the level 3 tutorial and counts toward a BONUS task, whose victory is
    /// triggered only here.
    /// </summary>
    private void OnBonusLetterCollected(Vector2 point) {
        WordPlacerResult layer = bonusPointToLayerMatrix[(int)point.y][(int)point.x];
        if (layer != null) {
            layer.hasBonus = false;
            bonusPointToLayerMatrix[(int)point.y][(int)point.x] = null;
            Debug.Log("GameController: bonus removed from layer, word was " + layer.words[0]);
        } else {
            Debug.LogError("GameController: no bonus layer found at point (" + point.x + ", " + point.y + ")");
        }

        // On level 3, the first collection resumes the timer that ProcessBonus stopped and shows
        // the next tutorial step; any later collection hides the tutorial.
        if (levelNumber == 3) {
            if (bonusLettersCollected == 0) {
                timeForceStop = false;
                tutorial.ShowBonusTutorialStep3();
            } else {
                tutorial.gameObject.SetActive(false);
            }
        }

        bonusLettersCollected++;
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.BONUS) {
            levelProgressView.SetBonusLettersText(bonusLettersCollected);
            if (bonusLettersCollected >= earnBonusLettersTask) {
                ProcessVictory();
            }
        }
    }

    /// <summary>
    /// Tapping a bonus letter collects it without finding its word. The matrix lookup in
    /// OnBonusLetterCollected runs before the letter's flag is cleared.
    /// </summary>
    public void OnClick(Vector2 point) {
        Debug.Log("GameController: clicked on " + point.x + ", " + point.y);
        if (gameField.IsBonusLetter((int)point.x, (int)point.y)) {
            OnBonusLetterCollected(point);
            AddManaPoint();
            gameField.SetBonusLetter(point, false);
        }
    }

    /// <summary>
    /// Called when a drag ends without a match. It tries to complete the selection with the one or
    /// two cells the finger may have missed, and returns true only if that produced the target and
    /// it was processed.
    /// </summary>
    public bool OnSelectionCleared(string word, Vector2 start, Vector2 end) {
        if (wordWasFoundAndClearSelectionScheduled) {
            Debug.Log("OnSelectionCleared: wordWasFoundAndClearSelectionScheduled is true");
            return false;
        }
        if (word == null || word.Length == 0) {
            Debug.Log("OnSelectionCleared: word is null or empty");
            return false;
        }
        // -1 in any coordinate marks a drag with no usable start or end cell.
        if (start.x == -1 || start.y == -1 || end.x == -1 || end.y == -1) {
            Debug.Log("OnSelectionCleared: coordinates are empty" );
            return false;
        }
        Debug.Log("OnSelectionCleared: trying to recover: " + word);
        string recoveredWord = RecoverWordOnSelectionCleared(word, start, end);
        if (recoveredWord != null) {
            Debug.Log("OnSelectionCleared: word recovered from touch up! Was: "  + word + ", recovered = " + recoveredWord);
            OnSelection(recoveredWord, start, end);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks first at the cell after end along the drag direction. If that fails and the selection
    /// has several letters, it tries one cell before start and one after end together. Example: the
    /// target is "CAT" and "CA" was dragged from (2,4) to (3,4); the cell (4,4) is read, and if it
    /// holds T the result is "CAT". On success the target string itself is returned.
    /// </summary>
    private string RecoverWordOnSelectionCleared(string word, Vector2 start, Vector2 end) {
        bool isMultiCharWord = word.Length > 1;

        bool sameY = (start.y == end.y);
        if (sameY) {
            bool horizontal = (end.x > start.x);
            if (horizontal) {
                // hmm, next letter at the right side
                if (end.x < (rows - 1)) {
                    if (IsRecoveredWithLastAppendedChar(word, end.x + 1, end.y)) {
                        return this.word;
                    } else if (isMultiCharWord) {
                        if ((start.x > 0) && IsRecoveredWithTwoAppendedChar(word, start.x - 1, start.y, end.x + 1, end.y)) {
                            return this.word;
                        }
                    }
                }
            } else {
                if (end.x > 0) {
                    if (IsRecoveredWithLastAppendedChar(word, end.x - 1, end.y)) {
                        return this.word;
                    } else if (isMultiCharWord) {
                        if ((start.x < (rows - 1)) && IsRecoveredWithTwoAppendedChar(word, start.x + 1, start.y, end.x - 1, end.y)) {
                            return this.word;
                        }
                    }
                }
            }
        } else {
            // Rows differ, so the drag is vertical; a growing y is the forward direction here.
            bool vertical = (start.y < end.y);
            if (vertical) {
                if (end.y < (rows - 1)) {
                    if (IsRecoveredWithLastAppendedChar(word, end.x, end.y + 1)) {
                        return this.word;
                    } else if (isMultiCharWord) {
                        if ((start.y > 0) && IsRecoveredWithTwoAppendedChar(word, start.x, start.y - 1, end.x, end.y + 1)) {
                            return this.word;
                        }
                    }
                }
            } else {
                if (end.y > 0) {
                    if (IsRecoveredWithLastAppendedChar(word, end.x, end.y - 1)) {
                        return this.word;
                    } else if (isMultiCharWord) {
                        if ((start.y < (columns - 1)) && IsRecoveredWithTwoAppendedChar(word, start.x, start.y + 1, end.x, end.y - 1)) {
                            return this.word;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Wraps the selection with the letters before and after it and accepts only an exact match,
    /// for example "L" + "EVE" + "L" against "LEVEL".
    /// </summary>
    private bool IsRecoveredWithTwoAppendedChar(string word, float x1, float y1, float x2, float y2) {
        var letter1 = gameField.GetLetter(x1, y1);
        var letter2 = gameField.GetLetter(x2, y2);
        string word2 = letter1 + word + letter2;
        
        Debug.Log("IsRecoveredWithTwoAppendedChar: possible recovered word: " + word2);

        bool result = this.word.Equals(word2);
        return result;
    }

    /// <summary>
    /// Accepts only an exact match of the selection plus the next letter.
    /// </summary>
    private bool IsRecoveredWithLastAppendedChar(string word, float x, float y) {
        var letter = gameField.GetLetter(x, y);
        var appendedWord = word + letter;
        bool result = this.word.Equals(appendedWord);
        return result;
    }

    /// <summary>
    /// Accepts a selection that overshoots the end of the target, for example "SUNS" when the
    /// target is "SUN".
    /// </summary>
    private bool IsEqualOrStartsWithGuessedWord(string word) {
        if (this.word.Equals(word)) {
            return true;
        }
        if (word.StartsWith(this.word)) {
            return true;
        } 
        return false;
    }

    /// <summary>
    /// Puts the letter before the start in front of the selection, then applies the same overshoot
    /// rule.
    /// </summary>
    private bool IsRecoveredWithFirstAppendedChar(string word, float x, float y) {
        var currentLetter = gameField.GetLetter(x, y);
        var fullSelectedWord = currentLetter + word;

        return IsEqualOrStartsWithGuessedWord(fullSelectedWord);
    }

    /// <summary>
    /// Three checks in order. First, the selection starts with the target. Second, for more than 2
    /// letters, the selection without its first letter equals or starts with the target, so "ATREE"
    /// gives "TREE". Third, the cell before the start completes it, so "REE" preceded by a T gives
    /// "TREE". Otherwise the result is null.
    /// </summary>
    private string RecoverWordOnSelection(string word, Vector2 start, Vector2 end) {
        bool sameY = (start.y == end.y);
        if (word.StartsWith(this.word)) {
            return this.word;
        } else if (word.Length > 2) {
            string shorterWord = word.Substring(1);
            if (IsEqualOrStartsWithGuessedWord(shorterWord)) {
                return this.word;
            }
        }

        if (sameY) {
            bool horizontal = (end.x > start.x);
            if (horizontal) {
                if (start.x > 0 && IsRecoveredWithFirstAppendedChar(word, start.x - 1, start.y)) {
                    return this.word;
                }
            } else {
                if (start.x < (rows - 1) && IsRecoveredWithFirstAppendedChar(word, start.x + 1, start.y)) {
                    return this.word;
                }
            }
        } else {
            bool vertical = (start.y < end.y);
            if (vertical) {
                if (start.y > 0 && IsRecoveredWithFirstAppendedChar(word, start.x, start.y - 1)) {
                    return this.word;
                }
            } else {
                if (start.y < (columns - 1) && IsRecoveredWithFirstAppendedChar(word, start.x, start.y + 1)) {
                    return this.word;
                }
            } 
        }
        return null;
    }

    /// <summary>
    /// Main handler for a completed selection. A wrong word that cannot be recovered is ignored. A
    /// match updates the timer, erases and refills the cells, runs the bonus logic and the score,
    /// removes the word, checks for victory and picks the next target, then locks input until the
    /// selection is cleared.
    /// </summary>
    public void OnSelection(string word, Vector2 start, Vector2 end) {
        if (wordWasFoundAndClearSelectionScheduled) {
            Debug.LogError("GameController: wordWasFoundAndClearSelectionScheduled is true");
            return;
        }
        if (word == null || word.Length == 0) {
            Debug.LogError("GameController: OnSelection: word is null or empty");
            return;
        }

        // The note plays for every selection, including wrong ones, with a pitch chosen by the
        // selection's length.
        MusicPlayer.Instance.PlayNote(word.Length);
        
        if (!word.Equals(this.word)) {
            Debug.Log("GameController: incorrect word, but will try to recover " + word);
            string recoveredWord = RecoverWordOnSelection(word, start, end);
            if (recoveredWord != null) {
                word = recoveredWord;
                Debug.Log("GameController: incorrect word, but recovered " + word);
            } else {
                return;
            }
        }

        Debug.Log("GameController: word was found " + word);

        if (IsTutorial() && wordsFound == 0) {
            tutorial.OnTouched();
        }

        // The time is measured from timeWhenWordWasSet, which ProcessTimer sets only once the
        // field is available.
        wordFoundStatistics.Add(new WordFoundStatistic(word, Time.time - timeWhenWordWasSet, start, end));
                                                               
        // animate owl
        var animation = OWL_HAPPY_ANIMATIONS[owlAnimationIndex];
        // Cycles the index 0, 1, 2, 0 so that consecutive words use different happy animations.
        owlAnimationIndex = (owlAnimationIndex + 1) % OWL_HAPPY_ANIMATIONS.Length;
        owl.CrossFade(animation, 0.1f); 

        // animate timer and bonus time

        float bonusTimeValue = CalculateTimeBonus();
        // The time bonus is capped at the limit: with a 60 s limit, 55 s left and an 8 s bonus,
        // the target is 60, not 63.
        float scheduledAnimationFinish = timeLeft + bonusTimeValue;
        if (scheduledAnimationFinish > timeLimit) {
            scheduledAnimationFinish = timeLimit;
        } 
        // Started before timeLeft changes, so the animation runs from the old value to the new
        // one.
        StartCoroutine (AnimateTimerResetToFull (timeLeft, scheduledAnimationFinish));
        timeLeft = scheduledAnimationFinish;

        wordsFound++;
        
        // Passed by ref because the method snaps start and end to the word's stored cells;
        // everything after this uses the corrected ends.
        char[] replacement = FindPlacementForErasedWord(word, ref start, ref end);

        gameField.EraseWordDueFound(start, end, replacement);

        // Runs after the erase so the bonus logic sees the field without the found word. The bonus
        // area is drawn at the timer's new value.
        ProcessBonus(word, start, end);
        PlaceBonusAreaOnTimeProgressBar(bonusAreaTime, scheduledAnimationFinish);

        // bonus score animation
        int scoreBefore = score;
        // The score depends on the seconds since the word was set. BONUS tasks show no floating
        // score text.
        int bonusScoreValue = CalculateScoreForWordFound();
        score += bonusScoreValue;
        int scoreAfter = score;
        if (!IsTutorial() && Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) != LevelTaskManager.TaskType.BONUS) {
            StartCoroutine (AnimateBonusText(word, Mathf.RoundToInt(bonusScoreValue)));    
        }

        UpdateScore(scoreBefore, scoreAfter);
        levelProgressView.UpdateLevelTask(wordsFound, scoreBefore, scoreAfter, bonusLettersCollected, true);

        // The word is removed before the victory check so that NextWordToFind moves on to the next
        // word or the next layer.
        activeLayer.words.Remove(word);
        var victory = CheckForVictoryConditions();
        if (!victory) {
            NextWordToFind();
        }

        // Drops further touches until the next touch-down, and blocks both selection handlers
        // until ClearSelectionAfterDelay runs.
        gameField.SetIgnoreTillNextTouchDown(true);
        wordWasFoundAndClearSelectionScheduled = true;
        StartCoroutine(ClearSelectionAfterDelay());

        // Tutorial steps 5, 6 and 7 follow the second, third and fourth found word.
        if (IsTutorial()) {
            if (wordsFound == 2) {
                tutorial.ShowStep5();
            } else if (wordsFound == 3) {
                tutorial.ShowStep6();
            } else if (wordsFound == 4) {
                tutorial.ShowStep7();
            } 
        }

    }

    /// <summary>
    /// By default, the bonus goes to a layer 3 to 9 places ahead in the queue, so it appears on a
    /// later word.
    /// </summary>
    private void PlaceNewBonus(Vector2 foundWordStart, Vector2 foundWordEnd) {
        int maxItemsToSkip = 10;
        int minItemsToSkip = 3;
        PlaceNewBonus(minItemsToSkip, maxItemsToSkip, foundWordStart, foundWordEnd);
    }

    /// <summary>
    /// Picks a random waiting layer, then searches downward to minItemsToSkip and then upward to
    /// the end for one that IsSuitableForBonus accepts. If neither search succeeds, the last layer
    /// tried is used. One letter of its first word, never the first letter, is marked as a bonus.
    /// </summary>
    private void PlaceNewBonus(int minItemsToSkip, int maxItemsToSkip, Vector2 foundWordStart, Vector2 foundWordEnd) {
        // With at most one layer waiting, no bonus is placed.
        if (gameFieldLayers.Count <= 1) {
            return;
        }
        var max = Mathf.Min(gameFieldLayers.Count, maxItemsToSkip);
        // Random.Range with ints excludes the upper bound. So the 10/3 defaults pick from layers 3
        // to 9 when there are enough layers. If fewer than 3 layers wait, min is greater than or
        // equal to max and Range returns min, so the index is held to the last waiting layer.
        var destLayerIndex = Mathf.Min(UnityEngine.Random.Range(minItemsToSkip, max), gameFieldLayers.Count - 1);
        var destLayer = gameFieldLayers[destLayerIndex];
        var word = destLayer.words[0];
        var position = destLayer.wordPosition[word];
        if (!IsSuitableForBonus(destLayer, position, foundWordStart, foundWordEnd)) {
            for (int i = destLayerIndex - 1; i >= minItemsToSkip; i--) {
                destLayer = gameFieldLayers[i];
                word = destLayer.words[0];
                position = destLayer.wordPosition[word];
                if (IsSuitableForBonus(destLayer, position, foundWordStart, foundWordEnd)) {
                    break;
                }
            }

            if (!IsSuitableForBonus(destLayer, position, foundWordStart, foundWordEnd)) {
                for (int i = destLayerIndex + 1; i < gameFieldLayers.Count; i++) {
                    destLayer = gameFieldLayers[i];
                    word = destLayer.words[0];
                    position = destLayer.wordPosition[word];
                    if (IsSuitableForBonus(destLayer, position, foundWordStart, foundWordEnd)) {
                        break;
                    }
                }
            }
        }

        destLayer.hasBonus = true;
        // The index runs from 1 up to Count - 1, so the word's first cell is never chosen.
        int index = UnityEngine.Random.Range(1, position.Count);

        Vector2 placement = position[index];
        // If the chosen cell shares the row of a horizontal found word, or the column of a
        // vertical one, it moves one letter: down when the index is above 1, otherwise up.
        // Example: index 2 on the found word's row becomes 1.
        if ((foundWordStart.y == foundWordEnd.y && placement.y == foundWordStart.y) ||
            (foundWordStart.x == foundWordEnd.x && placement.x == foundWordStart.x)) {
            if (index > 1) {
                index--;
            } else {
                index++;
            }
            placement = position[index];
        }

        gameField.SetBonusLetter(placement, true);
        // Records the owner, so that collecting this cell can clear the layer's hasBonus.
        bonusPointToLayerMatrix[(int)placement.y][(int)placement.x] = destLayer;

        Debug.Log("GameController: Bonus placed at position " + placement.x + ", " + placement.y);
    }

    /// <summary>
    /// Rejects a layer that already holds a bonus. It also rejects one whose word lies in the same
    /// column as a vertical found word, or the same row as a horizontal one, and reaches the found
    /// word's lowest index or beyond. Example: found word at x=3, y 4..7; a candidate at x=3, y
    /// 0..2 passes (2 &lt; 4), while y 2..5 fails (5 &gt;= 4).
    /// </summary>
    private bool IsSuitableForBonus(WordPlacerResult layer, List<Vector2> position, Vector2 foundStart, Vector2 foundEnd) {
        if (layer.hasBonus) {
            return false;
        }
        Vector2 start = position[0];
        Vector2 end = position[position.Count - 1];
        
        if (start.x == end.x && foundStart.x == foundEnd.x && start.x == foundStart.x) {
            if (Mathf.Max(start.y, end.y) >= Mathf.Min(foundStart.y, foundEnd.y)) {
                return false;
            }
        }
        if (start.y == end.y && foundStart.y == foundEnd.y && start.y == foundStart.y) {
            if (Mathf.Max(start.x, end.x) >= Mathf.Min(foundStart.x, foundEnd.x)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Skipped in the tutorial and on levels without bonuses. It first collects any bonus letter
    /// inside the found word and scores it again. If the word was found inside the bonus window, it
    /// places a new bonus. Finally it recomputes the window from the bonuses left on the field and
    /// those collected.
    /// </summary>
    private bool ProcessBonus(string word, Vector2 start, Vector2 end) {
        if (IsTutorial()) {
            return false;
        }

        if (!Singleton<LevelTaskManager>.Instance.HasBonuses(levelNumber)) {
            return false;
        }

        Vector2 foundLetter = gameField.GetBonusPositionInsideWord(start, end);
        // Negative coordinates mean the found word held no bonus letter.
        bool collectedBonusLetter = foundLetter.x >= 0 && foundLetter.y >= 0;
        
        if (collectedBonusLetter) {
            OnBonusLetterCollected(foundLetter);
            AddManaPoint();
            gameField.SetBonusLetter(foundLetter, false);

            // The extra score equals one more word score at the current elapsed time.
            float bonusScore = CalculateScoreForWordFound() * 1;
            int bonusScoreValue = Mathf.RoundToInt(bonusScore);

            gameField.AnimateBonusScore(word.Length, foundLetter, bonusScoreValue);

            int scoreBefore = score;
            int scoreAfter = scoreBefore + bonusScoreValue;
            UpdateScore(scoreBefore, scoreAfter);
            // UpdateScore only reads the two values passed to it, so assigning score afterwards
            // changes nothing it shows.
            score = scoreAfter;

            Debug.Log ("GameController: got bonus!");
        }

        //
        // Place another bonus if the word was found in time,
        // because we need to give a faster user an advantage
        //
        var wordFoundTime = Time.time - timeWhenWordWasSet;
        Debug.Log ("ProcessBonus: word found in time = " + wordFoundTime + ", bonus time span = " + bonusAreaTime);
        // On level 3 the bonus always goes to the layer at index 1. The timer is stopped for the
        // first bonus only if none has been collected and none is on the field;
        // OnBonusLetterCollected restarts it.
        if (wordFoundTime < bonusAreaTime) {
            if (levelNumber == 3) {
                if (bonusLettersCollected == 0 && GetActiveBonusLettersCount() == 0) {
                    timeForceStop = true;
                }
                PlaceNewBonus(1, 1, start, end);
                tutorial.ShowBonusTutorialStep2();
            } else {
                PlaceNewBonus(start, end);
            }
        }

        int bonusesLeft = GetActiveBonusLettersCount();
        bonusAreaTime = Singleton<LevelTaskManager>.Instance.GetBonusAreaTime(levelNumber, bonusesLeft, bonusLettersCollected);

        return collectedBonusLetter;
    }

    /// <summary>
    /// Reads Time.time on each call, so the two calls made for one word with a bonus letter can
    /// differ slightly.
    /// </summary>
    private int CalculateScoreForWordFound() {
        float wordTime = Time.time - timeWhenWordWasSet;
        Debug.Log("GameController: word found in " + wordTime);
        int score = Singleton<LevelTaskManager>.Instance.CalculateScoreForWord(wordTime, levelNumber);
        return score;
    }

    /// <summary>
    /// Builds the letters that fill the cells of an erased word. It snaps inStart and inEnd to the
    /// word's stored ends, then reads the cells in ascending order from the waiting layers. Empty
    /// cells are replaced with random letters from the alphabet.
    /// </summary>
    private char[] FindPlacementForErasedWord(string word, ref Vector2 inStart, ref Vector2 inEnd) {

        Debug.Log("GameController: selection is from (" + inStart.x + ", " + inStart.y + ") to (" + inEnd.x + ", " + inEnd.y + ")");

        List<Vector2> position = activeLayer.wordPosition[word];
        Vector2 realStart = position[0];
        Vector2 realEnd = position[position.Count - 1];
        Debug.Log("GameController: real pos is from (" + realStart.x + ", " + realStart.y + ") to (" + realEnd.x + ", " + realEnd.y + ")");

        // A recovered selection can differ from the word's stored cells, for example by an extra
        // overshooting letter. The caller's ends are corrected here so that the erase covers
        // exactly the word.
        if (inStart.x != realStart.x || inStart.y != realStart.y || inEnd.x != realEnd.x || inEnd.y != realEnd.y) {

            Debug.Log("GameControler: real pos differs from selection, fixed");
            inStart.x = realStart.x;
            inStart.y = realStart.y;
            inEnd.x = realEnd.x;
            inEnd.y = realEnd.y;
        }

        Vector2 start = new Vector2(), end = new Vector2();
        start.x = inStart.x;
        start.y =  inStart.y;
        end.x = inEnd.x;
        end.y = inEnd.y;

        char[] result = new char[word.Length];
        
        // Layers are read from last to first, and each pass writes every entry. The result
        // therefore ends as the letters of gameFieldLayers[0], the next layer, with zero wherever
        // that layer has no letter.
        for (int i = gameFieldLayers.Count - 1; i >= 0; i--) {
            WordPlacerResult layer = gameFieldLayers[i];
            int index = 0;

            // horizontal
            if (start.x != end.x) {
                // Swaps the local copies so that x rises; the caller's start and end keep their
                // order. Example: (2,1) to (6,1) and (6,1) to (2,1) both read x = 2..6.
                if (start.x > end.x) {
                    Vector2 temp = start;
                    start = end;
                    end = temp;
                }
                
                for (int x = (int)start.x; x <= (int)end.x; x++) {
                    result[index++] = layer.letters[(int)start.y][x];
                }
                // vertical
            } else {
                if (start.y > end.y) {
                    Vector2 temp = start;
                    start = end;
                    end = temp;
                }
                
                for (int y = (int)start.y; y <= (int)end.y; y++) {
                    result[index++] = layer.letters[y][(int)start.x];
                }
            }
        }
        
        // If no layers are waiting, every entry is still zero, so the whole word is replaced with
        // random letters.
        for (int i = 0; i < result.Length; ++i) {
            if (result[i] == 0) {
                Debug.Log("GameController: placement has empty hole at index " + i);
                char[] chars = Singleton<Dictionary>.Instance.GetAlphabet();
                var randomIndex = UnityEngine.Random.Range(0, chars.Length);
                result[i] = chars[randomIndex];
            }
        }
        
        Debug.Log("GameController: placement is " + new string(result));
        
        return result;
    }

    /// <summary>
    /// Shows "+N", fading the alpha from 1 to 0 over 1.5 s while the scale grows from 1 to 1.8.
    /// </summary>
    private IEnumerator AnimateBonusText(string word, int bonusTimeValue) {
        var color = bonusText.color;
        color.a = 1;
        bonusText.color = color;
        bonusText.text = "+" + bonusTimeValue;
        Vector3 scale = bonusText.transform.localScale;
        scale.x = 1;
        scale.y = scale.x;
        bonusText.transform.localScale = scale;
        
        var duration = 1.5f; // duration of the fade
        var elapsed = 0.0f;
        var start = Time.time;

        while (elapsed < duration){
            elapsed = Time.time - start;
            float progress = elapsed / duration;
            color.a = 1 - progress;
            bonusText.color = color;
            // Linear blend: at progress 0 the scale is 1.8 - 0.8 = 1, and at progress 1 it is 1.8.
            scale.x = 1.8f + (1 - progress) * (1f - 1.8f);
            scale.y = scale.x;
            bonusText.transform.localScale = scale;
            yield return new WaitForEndOfFrame();
        }
        color.a = 0;
        bonusText.color = color;
        scale.x = 1.8f;
        scale.y = scale.x;
        bonusText.transform.localScale = scale;
    }

    /// <summary>
    /// WORDS tasks get no extra time. For other tasks the bonus depends on how many words were
    /// already found. InvalidateTimer also calls this to preview the next bonus on
    /// futureTimeProgressBar.
    /// </summary>
    private float CalculateTimeBonus() {
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            return 0;
        }
        return Singleton<LevelTaskManager>.Instance.GetTimeBonusAfterWordFound(levelNumber, wordsFound);
    }

    /// <summary>
    /// Sizes the bonus-area marker to the bonus seconds as a share of the bar, and moves it so that
    /// its right edge sits where the future bar will end. Example: if GetWidth(100) is 300, a 6 s
    /// window on a 60 s limit is 30 wide; with the future bar at 100% the marker starts at 270.
    /// </summary>
    private void PlaceBonusAreaOnTimeProgressBar(float bonusAreaInSeconds, float progressDestTime) {
        if (!Singleton<LevelTaskManager>.Instance.HasBonuses(levelNumber)) {
            return;
        }

        Debug.Log ("GameController: PlaceBonusAreaOnTimeProgressBar, bonusAreaInSeconds = " + bonusAreaInSeconds + ", progress dest time = " + progressDestTime);
        var barWidth = timeProgressBar.GetWidth(100);
        var bonusAreaRect = timeBonusArea.GetComponent<RectTransform>();
        Vector2 sizeDelta = bonusAreaRect.sizeDelta;
        float deltaWidth = barWidth * bonusAreaInSeconds / timeLimit;
        sizeDelta.x = deltaWidth;
        bonusAreaRect.sizeDelta = sizeDelta;
        
        var anchor = bonusAreaRect.anchoredPosition;
        var sizeOfProgressAfterAnimation = futureTimeProgressBar.GetWidth(progressDestTime / timeLimit * 100) - deltaWidth;
        anchor.x = sizeOfProgressAfterAnimation;
        bonusAreaRect.anchoredPosition = anchor;
    }

    /// <summary>
    /// Interpolates the shown time from startTime to destTime over 0.5 s while progressBarAnimation
    /// keeps the field unavailable. If destTime is not the full limit, the future bar is hidden and
    /// faded back in over another 0.5 s, so the field stays blocked for about 1 s in total.
    /// </summary>
    private IEnumerator AnimateTimerResetToFull(float startTime, float destTime) {

        progressBarAnimation = true;

        float currentTime = startTime;
        var duration = 0.5f; // duration of animation
        var elapsed = 0.0f;
        var start = Time.time;

        while (elapsed < duration){
            elapsed = Time.time - start;
            float progress = elapsed / duration;
            currentTime = startTime + (destTime - startTime) * progress;
            InvalidateTimer(currentTime);
            float secondProgress = destTime / timeLimit * 100;
            futureTimeProgressBar.SetValue(secondProgress);
            yield return new WaitForEndOfFrame();
        }
        InvalidateTimer(destTime);

        //
        // removing bonus time from timer
        //
        if (Mathf.Abs(destTime - timeLimit) > 0.01f) { // if not equal
            var secondProgressBarCanvas = futureTimeProgressBar.GetComponent<CanvasGroup>();
            secondProgressBarCanvas.alpha = 0;

            duration = 0.5f;
            elapsed = 0.0f;
            start = Time.time;
            while (elapsed < duration){
                elapsed = Time.time - start;
                float progress = elapsed / duration;
                secondProgressBarCanvas.alpha = progress;
                yield return new WaitForEndOfFrame();
            }
            secondProgressBarCanvas.alpha = 1;
        }

        progressBarAnimation = false;
    }

    /// <summary>
    /// Keeps the selection on screen for 0.2 s, then reopens the selection handlers.
    /// </summary>
    private IEnumerator ClearSelectionAfterDelay() {
        yield return new WaitForSeconds(0.2f);
        gameField.ClearSelection();
        wordWasFoundAndClearSelectionScheduled = false;
    }

    /// <summary>
    /// WORDS tasks only. It animates the star bar over 0.3 s as a percentage of the three-star
    /// score. Example: with 1000 for three stars, going from 200 to 350 moves the bar from 20% to
    /// 35%.
    /// </summary>
    private IEnumerator UpdateScoreProgress(int scoreBefore, int scoreAfter) {
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            float currentScore = scoreBefore;
            float score3Stars = Singleton<LevelTaskManager>.Instance.GetPoints3StarsForFindNWordsTask(levelNumber);
            float scoreProgress = (scoreBefore / score3Stars) * 100;
            gameScoreView.SetScoreProgress(scoreProgress);
            float animDuration = 0.3f;
            var elapsed = 0.0f;
            var start = Time.time;
            
            while (elapsed < animDuration){
                elapsed = Time.time - start;
                float progress = elapsed / animDuration;
                currentScore = scoreBefore + (scoreAfter - scoreBefore) * progress;
                scoreProgress = (currentScore / score3Stars) * 100;
                gameScoreView.SetScoreProgress(scoreProgress);
                yield return new WaitForEndOfFrame();
            }
            scoreProgress = (scoreAfter / score3Stars) * 100;
            gameScoreView.SetScoreProgress(scoreProgress);
        }
    }

    /// <summary>
    /// For WORDS tasks the star bar is animated. For other tasks only the lives are redrawn, so
    /// score changes have nothing to show there.
    /// </summary>
    private void UpdateScore(int scoreBefore, int scoreAfter) {
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            StartCoroutine (UpdateScoreProgress(scoreBefore, scoreAfter));
        } else {
            livesView.SetLives(lives);
        }
    }

    /// <summary>
    /// The grid is always 9 by 9.
    /// </summary>
    private void ChooseGridSize() {
        rows = PREFFERED_ROWS;
        columns = PREFFERED_COLUMNS;
    }

    private void Awake() {
        // load the dictionary in the main thread for debug builds only!
        if (Debug.isDebugBuild && !Singleton<Dictionary>.Instance.IsLoaded()) {
            Singleton<Dictionary>.Instance.LoadSyncDebug();
        }
    }

    /// <summary>
    /// Releases the interstitial, if RequestBanner created one.
    /// </summary>
    private void OnDestroy() {
        if (interstitial != null) {
            interstitial.Destroy();
        }
    }

    /// <summary>
    /// Field setup and the bonus matrix need rows and columns, so ChooseGridSize runs first.
    /// StartGame needs the field. PostStart waits in HidePreloadOverlayAnimate. The ad is requested
    /// last.
    /// </summary>
    private void Start() {
        preloadImage.Show ();

        spellBoard.SetSpellBoardListener(this);
        ChooseGridSize();
        gameField.wordSelectionListener = this;
        gameField.InitField(rows, columns);
        // One array per row, each sized to columns, indexed later as [y][x].
        bonusPointToLayerMatrix = new WordPlacerResult[rows][];
        for (var i = 0; i < rows; ++i) {
            bonusPointToLayerMatrix[i] = new WordPlacerResult[columns];
        }
        StartGame();

        preloadImage.TransitionIn();
        StartCoroutine(HidePreloadOverlayAnimate());

        jar.Invalidate();

        RequestBanner();
    }

    private IEnumerator HidePreloadOverlayAnimate() {
        // The 0.5 s wait lets the preload transition play before the letters appear.
        yield return new WaitForSeconds(0.5f);
        // we can't move the rest into the Start function
        // because if some scripts subscribe to the events in their Start functions,
        // we will not receive them if we execute them now
        // (because the Start function of this script might execute before the subscription)
        PostStart ();
        MusicPlayer.Instance.PlayGameplayMusic();
    }

    /// <summary>
    /// Level 1 is the tutorial.
    /// </summary>
    private bool IsTutorial() {
        return levelNumber == 1;
    }

    /// <summary>
    /// Per-frame game loop. It leaves early while forced stopped, frozen or unavailable, starts
    /// measuring word time on the first available frame, runs per-level tutorial rules, and counts
    /// down. At zero it trades one bonus letter for 6 s, or else calls OnTimeOut.
    /// </summary>
    private void ProcessTimer() {
        if (timeForceStop) {
            return;
        }

        if (frozen) {
            return;
        }

        if (!IsGameFieldAvailable()) {
            return;
        }

        if (startMeasureTimeSinceWordSet) {
            startMeasureTimeSinceWordSet = false;
            timeWhenWordWasSet = Time.time;

            if (levelNumber == 3) {
                // On level 3, the "be quick" message appears when a new word starts after 3, 6, 9
                // and so on words.
                if (wordsFound > 1 && wordsFound % 3 == 0) {
                    tutorial.ShowBonusTutorialBeQuickMessage();
                }
            }
        }

        if (IsTutorial()) {
            if (!afterStart) {
                afterStart = true;
                tutorial.ShowStep1();
            }

            if (!gameField.IsInputEnabled() && tutorial.CanDoWordInput()) {
                gameField.SetInputEnabled(true);
            }

            // In the tutorial the timer does not run until two words are found.
            if (wordsFound < 2) {
                return;
            }
        } else if (levelNumber == 5) {
            if (!afterStart) {
                afterStart = true;
                tutorial.ShowWordsBackward();
            }
        } else if (levelNumber == 3) {
            if (!afterStart) {
                afterStart = true;
                tutorial.ShowBonusTutorial();
            }
            // On level 3 the first word gets a 3 s grace period before the countdown starts.
            if (wordsFound == 0) {
                if (Time.time - timeWhenWordWasSet < 3) {
                    return;
                }
            }
        } else if (levelNumber == 2 && !Singleton<PlayerStatsManager>.Instance.IsHintsTutorialPassed()) {
            // The level 2 hints tutorial starts once the timer drops below 80% while fewer than
            // 60% of the words are found, or below 98% after that. Example: with 10 words and 60
            // s, it starts under 48 s with at most 5 words found. ShowHintsTutorial marks it
            // passed, so it runs once.
            if (wordsFound < Singleton<LevelTaskManager>.Instance.GetWordsToFindCount(levelNumber) * .6f) {
                if (timeLeft < (timeLimit / 5 * 4)) {
                    ShowHintsTutorial();
                }
            } else {
                if (timeLeft < (timeLimit * .98f)) {
                    ShowHintsTutorial();
                }
            }
        }

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0) { 
            bool converted = false;
            //
            // Try to convert a bonus letter into a time bonus
            //
            for (int y = 0; y < rows; ++y) {
                if (converted) {
                    break;
                }
                for (int x = 0; x < columns; ++x) {
                    bool isBonus = gameField.IsBonusLetter(x, y);
                    if (isBonus) {
                        float secondsPerBonus = 6; 

                        //
                        // remove bonus, give time bonus
                        //
                        gameField.SetBonusLetter(new Vector2(x, y), false, true);
                        StartCoroutine (AnimateTimerResetToFull(timeLeft, timeLeft + secondsPerBonus));
                        timeLeft += secondsPerBonus;
                        // A zero-width bonus area hides the marker while the extra seconds play
                        // out.
                        PlaceBonusAreaOnTimeProgressBar(0, timeLimit);
                        converted = true;
                        break;
                    }
                }
            }

            if (!converted) {
                OnTimeOut(); 
            } else {
                MusicPlayer.Instance.PlayBonusConvertedToTime();
            }
        }
        
        // Redraws from timeLeft unless a bar animation is running.
        InvalidateTimer();
    }

    /// <summary>
    /// Stops the timer and input until OpenHintByGlowWorm releases them in step 2 of the tutorial.
    /// </summary>
    private void ShowHintsTutorial() {
        timeForceStop = true;
        gameField.SetInputEnabled(false);
        Singleton<PlayerStatsManager>.Instance.SetHintsTutorialPassed(true);
        tutorial.ShowHintsTutorial();
        jar.AnimateHintTutorial();
    }

    /// <summary>
    /// Skins for 3, 2, 1 and 0 lives, with the fire burning from 2 lives down; any other value
    /// changes nothing.
    /// </summary>
    private void UpdateScrollSkin() {
        switch (lives) {
        case 3:
            scrollSkinLevel1.SetSkinVisible(true);
            break;
        case 2:
            scrollSkinLevel1.SetSkinVisible(false);
            timerFire.Burn();
            break;
        case 1:
            scrollSkinLevel3.SetSkinVisible(true);
            scrollSkinLevel1.SetSkinVisible(false);
            timerFire.Burn();
            break;
        case 0:
            scrollSkinLevel4.SetSkinVisible(true);
            timerFire.Burn();
            break;
        }
    }

    /// <summary>
    /// In WORDS tasks a timeout ends the level. Otherwise a life is lost and the missed word is
    /// highlighted. If lives remain, the timer refills, the word is erased and replaced, and the
    /// next word follows after 1 s.
    /// </summary>
    private void OnTimeOut() {
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            OnLose();
            return;
        }
        MusicPlayer.Instance.PlayMinusOneLife();
        --lives;
        UpdateScrollSkin();

        // The score is unchanged; this only redraws the lives view.
        UpdateScore(score, score);

        gameField.ClearSelection();
        gameField.ClearHightlightForAllLetters();

        List<Vector2> position = activeLayer.wordPosition[word];
        Vector2 start = position[0];
        Vector2 end = position[position.Count - 1];

        foreach (Vector2 point in position) {
            gameField.DebugHightlight(point);
        }
        
        if (lives > 0) {
            timeLeft = timeLimit;

            PlaceBonusAreaOnTimeProgressBar(bonusAreaTime, timeLimit);
            
            StartCoroutine (AnimateTimerResetToFull(0, timeLimit));
            
            char[] replacement = FindPlacementForErasedWord(word, ref start, ref end);
            
            gameField.EraseWordDueTimeout(start, end, replacement);
            activeLayer.words.Remove(word);
            
            StartCoroutine(NextWordToFindAfterDelay(1));
        } else {
            Debug.Log("GameController: time out, no more lives");
            OnLose();
        }
    }

    /// <summary>
    /// Erases the current word with random letters, stops the loop through pause, and shows the
    /// lose dialog after 1.5 s.
    /// </summary>
    private void OnLose() {
        TrackEvent("result", "lose", levelNumber);
        PrintAndSendFoundWordsStatistics();

        char[] chars = Singleton<Dictionary>.Instance.GetAlphabet();
        char[] result = new char[word.Length];
        for (int i = 0; i < result.Length; ++i) {
            var randomIndex = UnityEngine.Random.Range(0, chars.Length);
            result[i] = chars[randomIndex];
        }
        List<Vector2> position = activeLayer.wordPosition[word];
        Vector2 start = position[0];
        Vector2 end = position[position.Count - 1];
        gameField.EraseWordDueTimeout(start, end, result);

        timeLeft = 0;
        pause = true;
        StartCoroutine (ShowDialogAfterDelay());
    }

    private IEnumerator ShowDialogAfterDelay() {
        yield return new WaitForSeconds(1.5f);
        loseDialogController.ShowDialogAfterDelay(this, levelNumber);
    }

    private IEnumerator NextWordToFindAfterDelay(float delay) {
        yield return new WaitForSeconds(delay);
        NextWordToFind();
    }

    /// <summary>
    /// The main bar shows the time as a percentage of the limit: 30 s of 60 is 50. The future bar
    /// adds the next time bonus: 30 + 5 s is about 58.3%.
    /// </summary>
    private void InvalidateTimer(float currentTime) {
        float progress = currentTime / timeLimit * 100;
        owl.SetFloat("Time progress", progress);
        timeProgressBar.SetValue(progress);
        
        float secondsProgress = currentTime + CalculateTimeBonus();
        float secondProgress = secondsProgress / timeLimit * 100;
        futureTimeProgressBar.SetValue(secondProgress);
    }

    private void InvalidateTimer() {
        if (progressBarAnimation) {
            // yes, we don't want to invalidate anything while animating so that to not interfere with the animation
            // however maybe deactivating the whole gomeobject via the Animator is the best solution
            return;
        }
        InvalidateTimer(timeLeft);
    }

    /// <summary>
    /// The redraw is skipped if a bar animation is running; the animation then draws the bar.
    /// </summary>
    private void ResetTimerToFull() {
        timeLeft = timeLimit;
        InvalidateTimer();
    }

    /// <summary>
    /// Pauses only when the app goes to the background; resuming happens through the pause dialog.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (!pause) {
                PauseGame();
            }
        }
    }

    public void OnPauseButtonClicked() {
        if (!pause) {
            MusicPlayer.Instance.PlayButtonClick();
            PauseGame();
        }
    }

    /// <summary>
    /// The first press pauses. A later press asks the dialog, which decides whether the game
    /// resumes.
    /// </summary>
    public void OnBackButtonClicked() {
        if (!pause) {
            PauseGame();
        } else {
            if (pauseDialogController.OnBackPressed()) {
                ResumeGame();
            }
        }
    }

    private void PauseGame() {
        pause = true;
        gameField.SetInputEnabled(false);
        pauseDialogController.ShowPauseDialog(this);
    }

    /// <summary>
    /// Input stays off while the hints tutorial waits for a glow-worm tap.
    /// </summary>
    private void ResumeGame() {
        pause = false;
        if (!tutorial.IsHintsTutorialInProgress()) {
            gameField.SetInputEnabled(true);
        }
    }

    /// <summary>
    /// Runs in Update, so the scene load requested by ad callbacks happens on the main thread.
    /// </summary>
    private void ProcessRequestsFromBackgroundThreads() {
        if (mapTransitionRequest) {
            mapTransitionRequest = false;
            GamePreloadController.LoadMapScene();
        }
    }

    /// <summary>
    /// Thread requests are handled before the timer; Escape, which Unity also reports for the
    /// Android back button, is checked last.
    /// </summary>
    void Update()  {
        ProcessRequestsFromBackgroundThreads();
        ProcessTimer();

        bool escPressed = Input.GetKeyDown(KeyCode.Escape);
        if (escPressed) {
            OnBackButtonClicked();
        }
    }

    /// <summary>
    /// Counts the words in the active layer plus every waiting layer; it is used only for logging.
    /// </summary>
    private int GetTotalWordsCount() {
        int total = 0;
        if (activeLayer.words != null) {
            total = activeLayer.words.Count;
        }
        if (gameFieldLayers != null) {
            foreach (var layer in gameFieldLayers) {
                total += layer.words.Count;
            }
        }
        return total;
    }

    private void ColorHighlightWord(string word) {
        List<Vector2> position = activeLayer.wordPosition [word];
        foreach (Vector2 point in position) {
            gameField.DebugHightlight (point);
        }
    }
    
    /// <summary>
    /// In the tutorial and level 5 the highlight appears only if the word count is still
    /// wordNumber, that is, the word is still unfound. Other levels pass -1 and rely on
    /// DEBUG_HIGHTLIGHT_WORDS.
    /// </summary>
    private IEnumerator DebugHighlightNextWordAfterDelay(string word, int wordNumber, float delay) {
        Debug.Log("GameController: color highlight before delay, word = " + word + ", word number = " + wordNumber);
        yield return new WaitForSeconds(delay);
        Debug.Log("GameController: color highlight after delay, word = " + word + ", word number = " + wordNumber + ". Words found = " + wordsFound);
        
        if (IsTutorial() || levelNumber == 5) {
            if (wordNumber == wordsFound) {
                ColorHighlightWord(word);
            }
        } else if (DEBUG_HIGHTLIGHT_WORDS) {
            ColorHighlightWord(word);
        }
    }
    
    /// <summary>
    /// Tutorial delays for words 0 to 5 are 4, 5, 10, 3, 10 and 20 s. Level 5 highlights only its
    /// first word, after 10 s.
    /// </summary>
    private void DebugHighlightNextWord(string word) {
        if (IsTutorial()) {
            if (wordsFound == 0) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, 0, 4));
                
            } else if (wordsFound == 1) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, 1, 5));
            }
            
            else if (wordsFound == 2) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, 2, 10));
            }
            
            else if (wordsFound == 3) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, 3, 3));
            }
            
            else if (wordsFound == 4) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, 4, 10));
            }
            
            else if (wordsFound == 5) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, 5, 20));
            }
        } else if (levelNumber == 5) {
            if (wordsFound == 0) {
                StartCoroutine (DebugHighlightNextWordAfterDelay (word, 0, 10));
            }
        } else {
            if (DEBUG_HIGHTLIGHT_WORDS) {
                StartCoroutine(DebugHighlightNextWordAfterDelay(word, -1, 1.6f));
            }
        }
    }

    /// <summary>
    /// A BONUS task is won and processed only in OnBonusLetterCollected. Here it is only reported,
    /// so that no next word is set after it.
    /// </summary>
    private bool CheckForVictoryConditions() {
        // WORDS tasks are won when wordsFound reaches the goal, for example 10 of 10. SCORE tasks
        // are won when score reaches its goal. ProcessVictory is called here for those two only.
        bool victory = false;
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            victory = (wordsFound >= wordsToFindCount);
        } else if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.SCORE) {
            victory = (score >= scorePointsTask);
        } else {
            return bonusLettersCollected >= earnBonusLettersTask;
        }

        if (victory) {
            ProcessVictory();
        }
        return victory;
    }

    /// <summary>
    /// For WORDS tasks, stars come from the score as a percentage of the three-star score. For
    /// other tasks they equal the lives left.
    /// </summary>
    private int GetEarnedStarsInLevel() {
        int openedStarsInGame;
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            float progress = ((float)score) / (Singleton<LevelTaskManager>.Instance.GetPoints3StarsForFindNWordsTask(levelNumber)) * 100;
            openedStarsInGame = gameScoreView.GetStarsFromProgress(progress);
        } else {
            openedStarsInGame = lives;
        }
        return openedStarsInGame;
    }

    /// <summary>
    /// Called when the objective overlay shown by ProcessVictory is hidden.
    /// </summary>
    public void OnObjectiveCompletedOverlayHidden() {
        Debug.Log("OnObjectiveCompletedOverlayHidden");
        StartCoroutine(AfterVictoryAnimation());
    }

    /// <summary>
    /// After a win, leftover mana is shot back and turned into bonus letters on the waiting layers
    /// in order. Every waiting layer with a bonus is then made active and its first word erased and
    /// rewarded. Finally the field rolls back and the victory dialog shows the stars.
    /// </summary>
    private IEnumerator AfterVictoryAnimation() {

        // spend mana points in the mana orb, increase the score
        if (manaPoints > 0) {
            int additionalBonuses = manaPoints;
            spellBoard.manaOrb.ShootBackManaPoints(manaPoints);
            spellBoard.SetManaValue(0);
            yield return new WaitForSeconds(0.5f);
            var wordFound = activeLayer.wordPosition[word];
            var start = wordFound[0];
            // The end cell is taken at word.Length - 1, which relies on one cell per letter.
            var end = wordFound[word.Length - 1];

            for (int i = 0; i < additionalBonuses; ++i) {
                // With min and max both i, PlaceNewBonus starts at layer i, capped at the last
                // layer.
                PlaceNewBonus(i, i, start, end);
                yield return new WaitForSeconds(0.2f);
            }
        }

        yield return new WaitForSeconds(1.5f);

        int bonusesCounter = 0;
        foreach (var gameLayer in gameFieldLayers) {
            // activeLayer is reassigned because FindPlacementForErasedWord reads word positions
            // from it.
            activeLayer = gameLayer;
            word = gameLayer.words[0];
            List<Vector2> position = activeLayer.wordPosition[word];
            Vector2 start = position[0];
            Vector2 end = position[position.Count - 1];

            if (gameLayer.hasBonus) {
                char[] replacement = FindPlacementForErasedWord(word, ref start, ref end);
                gameField.EraseWordDueFound(start, end, replacement);
                bonusesCounter++;

                if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
                    var scoreBefore = score;
                    // Each bonus layer scores as a word found in 5 s.
                    int additionalScore = Singleton<LevelTaskManager>.Instance.CalculateScoreForWord(5, levelNumber);
                    score += additionalScore;
                    StartCoroutine(UpdateScoreProgress(scoreBefore, score));
                } else {
                    // Outside WORDS tasks, every third bonus layer gives back a life, up to
                    // START_LIVES_COUNT.
                    if (bonusesCounter >= 3) {
                        bonusesCounter = 0;
                        // give extra life
                        if (lives < START_LIVES_COUNT) {
                            lives++;
                            livesView.SetLives(lives);
                        }
                    }
                }
                yield return new WaitForSeconds(1.1f);
            }
        }

        owl.Play("OwlSleeping", 0);
        gameField.RollBack();
        Debug.Log("GameController: roll back, waiting");
        yield return new WaitForSeconds(1.5f);
        int openedStarsInGame = GetEarnedStarsInLevel();
        SetLevelStars(openedStarsInGame);
        Debug.Log("GameController: roll back finished, showing victory dialog for stars = " + openedStarsInGame);
        victoryDialogController.ShowDialog(this, levelNumber, openedStarsInGame);
    }

    /// <summary>
    /// Stops input and the timer, records the stars and reports the win, then shows the objective
    /// effect after 1 s.
    /// </summary>
    private void ProcessVictory() {
        levelProgressView.AnimateBounceOnVictory();

        owl.Play("OwlVictory", 0);
        
        int openedStarsInGame = GetEarnedStarsInLevel();

        TrackEvent("result", "win", levelNumber);
        PrintAndSendFoundWordsStatistics();
        TrackEvent("balance", "stars_" + levelNumber, openedStarsInGame);

        SetLevelStars(openedStarsInGame);

        gameField.SetInputEnabled(false);
        pause = true;
        
        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
        
            livesView.gameObject.SetActive(false);
            gameScoreView.gameObject.SetActive(true);
            
            float starProgress = gameScoreView.GetProgressFromStars(openedStarsInGame);
            // The score is snapped to the stars earned. Example: if GetProgressFromStars returns
            // 66 and three stars need 1000, the score becomes 660.
            score = Mathf.RoundToInt(starProgress * Singleton<LevelTaskManager>.Instance.GetPoints3StarsForFindNWordsTask(levelNumber) / 100);
            Debug.Log("Game Controller: now score is = " + score);
            gameScoreView.SetScoreProgress(starProgress);
        }

        wordToFind.SetText(string.Empty);
        StartCoroutine(ShowObjectiveCompletedEffectDelayed());
    }

    private IEnumerator ShowObjectiveCompletedEffectDelayed() {
        yield return new WaitForSeconds(1);;
        objectiveController.ShowObjectiveCompletedEffect(this);
        
    }

    /// <summary>
    /// Counts bonus cells by scanning the whole grid.
    /// </summary>
    private int GetActiveBonusLettersCount() {
        int count = 0;
        for (int y = 0; y < rows; ++y) {
            for (int x = 0; x < columns; ++x) {
                if (gameField.IsBonusLetter(x, y)) {
                    ++count;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Logs and reports the total, average, minimum and maximum word time in seconds as rounded
    /// integers, followed by per-direction logs. The early return on an empty list keeps the
    /// float.MaxValue and float.MinValue starting values from being sent.
    /// </summary>
    private void PrintAndSendFoundWordsStatistics() {
        if (wordFoundStatistics.Count == 0) {
            return;
        }

        Debug.Log ("level finished with words found: " + wordsFound);
        float min = float.MaxValue;
        float max = float.MinValue;
        float total = 0;
        Dictionary<WordFoundStatistic.Direction, int> directionWordsCount = new Dictionary<WordFoundStatistic.Direction, int>();
        directionWordsCount.Add(WordFoundStatistic.Direction.HORIZONTAL, 0);
        directionWordsCount.Add(WordFoundStatistic.Direction.HORIZONTAL_INVERSED, 0);
        directionWordsCount.Add(WordFoundStatistic.Direction.VERTICAL, 0);
        directionWordsCount.Add(WordFoundStatistic.Direction.VERTICAL_INVERSED, 0);
        Dictionary<WordFoundStatistic.Direction, float> directionWordsTime = new Dictionary<WordFoundStatistic.Direction, float>();
        directionWordsTime.Add(WordFoundStatistic.Direction.HORIZONTAL, 0);
        directionWordsTime.Add(WordFoundStatistic.Direction.HORIZONTAL_INVERSED, 0);
        directionWordsTime.Add(WordFoundStatistic.Direction.VERTICAL, 0);
        directionWordsTime.Add(WordFoundStatistic.Direction.VERTICAL_INVERSED, 0);

        foreach (WordFoundStatistic stat in wordFoundStatistics) {
            float time = stat.time;
            Debug.Log ("GameController: word " + stat.word + " in " + time + " seconds");

            var wordsCount = directionWordsCount[stat.direction];
            directionWordsCount[stat.direction] = wordsCount + 1;
            var wordsTime = directionWordsTime[stat.direction];
            directionWordsTime[stat.direction] = wordsTime + time;

            total += time;
            if (time > max) {
                max = time;
            }
            if (time < min) {
                min = time;
            }
        }
        Debug.Log("summary time: " + total);
        TrackEvent("balance", "total_" + levelNumber, Mathf.RoundToInt(total));
        total /= wordsFound;
        Debug.Log("average time: " + total);
        TrackEvent("balance", "average_" + levelNumber, Mathf.RoundToInt(total));
        Debug.Log("min time: " + min);
        TrackEvent("balance", "min_" + levelNumber, Mathf.RoundToInt(min));
        Debug.Log("max time: " + max);
        TrackEvent("balance", "max_" + levelNumber, Mathf.RoundToInt(max));

        Debug.Log("Horitontal words: " + directionWordsCount[WordFoundStatistic.Direction.HORIZONTAL] + ", total time: " + directionWordsTime[WordFoundStatistic.Direction.HORIZONTAL] + " ms, average = " + (directionWordsTime[WordFoundStatistic.Direction.HORIZONTAL] / directionWordsCount[WordFoundStatistic.Direction.HORIZONTAL]) + " ms");
        Debug.Log("Horitontal inversed words: " + directionWordsCount[WordFoundStatistic.Direction.HORIZONTAL_INVERSED] + ", total time: " + directionWordsTime[WordFoundStatistic.Direction.HORIZONTAL_INVERSED] + " ms, average = " + (directionWordsTime[WordFoundStatistic.Direction.HORIZONTAL_INVERSED] / directionWordsCount[WordFoundStatistic.Direction.HORIZONTAL_INVERSED]) + " ms");
        Debug.Log("Vertical words: " + directionWordsCount[WordFoundStatistic.Direction.VERTICAL] + ", total time: " + directionWordsTime[WordFoundStatistic.Direction.VERTICAL] + " ms, average = " + (directionWordsTime[WordFoundStatistic.Direction.VERTICAL] / directionWordsCount[WordFoundStatistic.Direction.VERTICAL]) + " ms");
        Debug.Log("Vertical inversed words: " + directionWordsCount[WordFoundStatistic.Direction.VERTICAL_INVERSED] + ", total time: " + directionWordsTime[WordFoundStatistic.Direction.VERTICAL_INVERSED] + " ms, average = " + (directionWordsTime[WordFoundStatistic.Direction.VERTICAL_INVERSED] / directionWordsCount[WordFoundStatistic.Direction.VERTICAL_INVERSED]) + " ms");
    }

    /// <summary>
    /// Takes the first remaining word. If the layer is empty, it activates the next layer and
    /// retries, and the recursion ends because each switch removes a layer. With no layers left,
    /// the level is won.
    /// </summary>
    private void NextWordToFind() {
        if (activeLayer.words.Count > 0) {
            startMeasureTimeSinceWordSet = true;
            word = (string)(activeLayer.words[0]);
            wordToFind.SetText(word);
            
            DebugHighlightNextWord(word);
        } else if (gameFieldLayers.Count > 0) {

            Debug.Log ("GameController: no more words in current layer, switching to the next layer");

            SwitchToTheNextLayer();
            NextWordToFind();
        } else {
            ProcessVictory();
        }
    }

    /// <summary>
    /// Pops the front of the queue into activeLayer.
    /// </summary>
    private void SwitchToTheNextLayer() {
        activeLayer = gameFieldLayers[0];
        gameFieldLayers.RemoveAt(0);

        Debug.Log ("GameController: Layer switched, layers left: " + gameFieldLayers.Count);
    }

    /// <summary>
    /// Raises the stored stars only when more were earned. It also sets the next level's count to 0
    /// if it is negative.
    /// </summary>
    private void SetLevelStars(int openedStarsInGame) {
        int currentLevelStars = Singleton<LevelManager>.Instance.GetStarsCount(levelNumber);
        Debug.Log("GameController: stars was = " + currentLevelStars + ", stars opened now = " + openedStarsInGame);
        
        if (openedStarsInGame > currentLevelStars) {
            Singleton<LevelManager>.Instance.SetLevelStars (levelNumber, openedStarsInGame);
        }

        int nextLevelStars = Singleton<LevelManager>.Instance.GetStarsCount(levelNumber + 1);
        if (nextLevelStars < 0) {
            Singleton<LevelManager>.Instance.SetLevelStars (levelNumber + 1, 0);
        }
    }

    private void GenerateGameLayers() {
        if (IsTutorial()) {
            GenerateGameLayersForTutorial();
        } else {
            GenerateGameLayersForRealGame();
        }
    }

    /// <summary>
    /// The tutorial uses WordPlacer.CreateTutorial; other levels use CreateGameField for the level
    /// number.
    /// </summary>
    private void GenerateGameLayersForTutorial() { 
        var dict = Singleton<Dictionary>.Instance.GetDictionary();
        WordPlacer wordPlacer = new WordPlacer(dict);
        gameFieldLayers = wordPlacer.CreateTutorial(columns);
    }
        
    private void GenerateGameLayersForRealGame() { 

        var dict = Singleton<Dictionary>.Instance.GetDictionary();
        WordPlacer wordPlacer = new WordPlacer(dict);
        gameFieldLayers = wordPlacer.CreateGameField(columns, levelNumber);
    }

    /// <summary>
    /// Fills the field with the active layer's letters and sets the first target. Resetting
    /// afterStart lets the tutorial messages in ProcessTimer fire once.
    /// </summary>
    private void PostStart() {
        Debug.Log ("GameController: post start");
        gameField.SetGameFieldLetters(activeLayer.letters, levelNumber);
        NextWordToFind();
        afterStart = false;
    }

    /// <summary>
    /// Ends the 2 s pause that StartGame sets.
    /// </summary>
    private IEnumerator ResetPauseAfterDelay() {
        yield return new WaitForSeconds(2);
        pause = false;
    }

    /// <summary>
    /// Sets the time limit, goal and views for the task type, resets time, score and lives,
    /// generates the layers and activates the first one. It then sets up the progress view, the
    /// mana and the spells.
    /// </summary>
    public void StartGame() { 
        // skip processing game logic frames until previous dialogs process, hide a ad, etc. For 2 seconds..
        pause = true;
        // The game loop stays paused for 2 s after starting.
        StartCoroutine(ResetPauseAfterDelay());
     
        if (!Debug.isDebugBuild) {
            DEBUG_HIGHTLIGHT_WORDS = false;
        }

        Debug.Log ("GameController: new game started for level " + levelNumber);
        TrackEvent("game", "start", levelNumber);

        if (IsTutorial()) {
            gameScoreView.SetAnimationEnabled(false);
        }

        bonusAreaTime = Singleton<LevelTaskManager>.Instance.GetBonusAreaTime (levelNumber, 0, 0);

        if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.WORDS) {
            timeBonusArea.gameObject.SetActive(false);
            bonusText = scoreBonusText;
            timeLimit = Singleton<LevelTaskManager>.Instance.GetTimeLimitForFindNWordsTask(levelNumber);
            wordsToFindCount = Singleton<LevelTaskManager>.Instance.GetWordsToFindCount(levelNumber);

            gameScoreView.gameObject.SetActive(true);
            livesView.gameObject.SetActive(false);

            Debug.Log("GameController: find N words task, time limit is " + timeLimit);
            int scoreForThreeStars = Singleton<LevelTaskManager>.Instance.GetPoints3StarsForFindNWordsTask(levelNumber);
            Debug.Log("GameController: find N words task, score for 3 stars is " + scoreForThreeStars);
        } else if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.SCORE) {
            timeBonusArea.gameObject.SetActive(true);
            bonusText = timeBonusText;
            timeLimit = Singleton<LevelTaskManager>.Instance.GetTimeLimitForScorePointsTask(levelNumber);
            scorePointsTask = Singleton<LevelTaskManager>.Instance.GetPointsToScoreAmmount(levelNumber);

            livesView.gameObject.SetActive(true);
            gameScoreView.gameObject.SetActive(false);
            Debug.Log ("GameController: score point task, time limit is " + timeLimit);
        } else if (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber) == LevelTaskManager.TaskType.BONUS) {
            timeBonusArea.gameObject.SetActive(true);
            bonusText = timeBonusText;
            timeLimit = Singleton<LevelTaskManager>.Instance.GetTimeLimitForScorePointsTask(levelNumber);
            earnBonusLettersTask = Singleton<LevelTaskManager>.Instance.GetBonusLetterToEarn(levelNumber);

            livesView.gameObject.SetActive(true);
            gameScoreView.gameObject.SetActive(false);
            Debug.Log ("GameController: bonus letters task, time limit is " + timeLimit);
        }

        timeLeft = timeLimit;
        score    = 0;
        lives    = 3;

        ResetTimerToFull();
        // The marker is placed for a full bar.
        PlaceBonusAreaOnTimeProgressBar(bonusAreaTime, timeLimit);
        
        float startTime = Time.time;

        GenerateGameLayers();

        float elapsedTotal = Time.time - startTime;
        Debug.Log("GameController: time elapsed during layers generation " + elapsedTotal + " ms");

        // SwitchToTheNextLayer assigns the same layer and removes it from the queue, so
        // gameFieldLayers holds only layers still waiting.
        activeLayer = gameFieldLayers[0];
        SwitchToTheNextLayer();
        UpdateScore(0, 0);
        UpdateScrollSkin();
        levelProgressView.SetLevelNumer(levelNumber);
        levelProgressView.SetScorePointsTask(scorePointsTask);
        levelProgressView.SetBonusLettersTask(earnBonusLettersTask);
        levelProgressView.SetWordsToFindCount(wordsToFindCount);
        levelProgressView.UpdateLevelTask(0, 0, 0, 0, false);

        Debug.Log("GameController: total words in all layers " + GetTotalWordsCount());

        lightBeam.SetActive(false);
        spellBoard.SetManaValue(0);

        // Spells are offered only after level 3, and only on levels with bonuses.
        if (levelNumber > 3 && Singleton<LevelTaskManager>.Instance.HasBonuses(levelNumber)) {
            ManageLearnedSpells();
        } else {
            spellBoard.SetSpellsAvailable(0);
        }

        // Applied after the task setup, so the marker's visibility follows HasBonuses whatever the
        // task type chose.
        timeBonusArea.gameObject.SetActive(Singleton<LevelTaskManager>.Instance.HasBonuses(levelNumber));
        if (IsTutorial()) {
            jar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Makes as many spells available as the player has learned.
    /// </summary>
    private void ManageLearnedSpells() {
        if (IsTutorial()) {
            spellBoard.gameObject.SetActive(false);
            return;
        }
        int learned = Singleton<PlayerStatsManager>.Instance.GetSpellsLearnedCount();
        spellBoard.SetSpellsAvailable(learned);
    }

    public void OnWinDialogClickContinue() {
        StartCoroutine(ExecuteAfterPreloadAndDelay(ActionOnWinDialogClickContinue()));
    }

    /// <summary>
    /// Plays the transition out, waits 0.5 s, then runs the given action as a nested coroutine.
    /// </summary>
    private IEnumerator ExecuteAfterPreloadAndDelay(IEnumerator action) {
        preloadImage.TransitionOut();
        yield return new WaitForSeconds(0.5f);
        yield return action;
    }

    /// <summary>
    /// If an ad is shown, the scene change waits for OnAdClosed and mapTransitionRequest; otherwise
    /// the map loads at once.
    /// </summary>
    private IEnumerator ActionOnWinDialogClickContinue() {
        if (!ShowInterstitialIfAvailable()) {
            Debug.Log ("GameController: win, no interstitial ad, back to the map");
            Application.LoadLevel("map");
        }
        yield return new WaitForFixedUpdate();
    }

    public void OnLoseDialogClickContinue() {
        StartCoroutine(ExecuteAfterPreloadAndDelay(ActionOnLoseDialogClickContinue()));
    }

    private IEnumerator ActionOnLoseDialogClickContinue() {
        if (!ShowInterstitialIfAvailable()) {
            Debug.Log ("GameController: lose, no interstitial ad, back to the map");
            Application.LoadLevel("map");
        }
        yield return new WaitForFixedUpdate();
    }

    public void OnPauseDialogResumeClicked() {
        ResumeGame();
    }

    /// <summary>
    /// Same flow from the pause dialog, except the map loads 0.5 s later through
    /// LoadMapAsyncWithDelay.
    /// </summary>
    public void OnPauseDialogExitClicked() {
        pause = true;
        preloadImage.TransitionOut();
        if (!ShowInterstitialIfAvailable()) {
            Debug.Log ("GameController: pause, no interstitial ad, back to the map");
            StartCoroutine(LoadMapAsyncWithDelay());
        }
    }

    private bool ShowInterstitialIfAvailable() {
        if (IsAdAvailable()) {
            Debug.Log ("GameController: have interstitial ad, showing");
            interstitial.Show();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Never true in the editor. It also needs ads enabled for the player, a suitable level and a
    /// loaded interstitial.
    /// </summary>
    private bool IsAdAvailable() {
        if (Application.isEditor) {
            return false;
        }

        if (!Singleton<PlayerStatsManager>.Instance.AreAdsEnabled()) {
            return false;
        }

        if (!IsAdAppropriate()) {
            return false;
        }

        return interstitial != null && interstitial.IsLoaded();
    }

    /// <summary>
    /// Ads are never shown on levels 1, 2, 6 and 17.
    /// </summary>
    private bool IsAdAppropriate() {
        if (IsTutorial()) {
            return false;
        }

        if (levelNumber <= 2) {
            return false;
        }

        if (levelNumber == 6 || levelNumber == 17) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates the interstitial and starts loading it, under the same editor, ads-enabled and level
    /// conditions as IsAdAvailable.
    /// </summary>
    private void RequestBanner() {
        if (Application.isEditor)
            return;

        if (!Singleton<PlayerStatsManager>.Instance.AreAdsEnabled()) {
            return;
        }

        if (!IsAdAppropriate()) {
            return;
        }

        string adUnitId = string.Empty;
        adUnitId = "YOUR_AD_UNIT_ID";

        // Create an interstitial.
        interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        interstitial.OnAdClosed     += OnAdClosed;
        // Both the opening and the closing event go to OnAdClosed, so the map transition is
        // requested when the ad opens.
        interstitial.OnAdOpening    += OnAdClosed;

        // Load an interstitial ad.
        var adRequest = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
        interstitial.LoadAd(adRequest);
    }

    /// <summary>
    /// Update reads the flag on its next frame and loads the map.
    /// </summary>
    public void OnAdClosed(object sender, EventArgs args) {
        Debug.Log ("GameController: OnAdClosed");
        // this function will be called on non-main thread 
        // so we must tell main thread that we want the scene transition
        mapTransitionRequest = true;
    }

    /// <summary>
    /// The 0.5 s wait gives the preload transition time to play.
    /// </summary>
    private IEnumerator LoadMapAsyncWithDelay() {
        yield return new WaitForSeconds(0.5f);
        GamePreloadController.LoadMapScene();
    }
    
    private IEnumerator LoadMapAsync() {
        AsyncOperation load = Application.LoadLevelAsync("map");
        yield return load;
    }

    /// <summary>
    /// Does nothing in debug builds and in the Windows editor. On Android with an analytics
    /// component it also logs to Google Analytics under category "game". In every other case it
    /// sends one Unity Analytics custom event with a single key and value.
    /// </summary>
    private void TrackEvent(string eventName, string key, int value) {
        if (Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor) {
            return;
        }
        Debug.Log("GameController: event logged " + key);
        if (Application.platform == RuntimePlatform.Android && googleAnalytics != null) {      
            googleAnalytics.LogEvent("game", eventName, key, value);
        }
        var param = new Dictionary<string, object>();
        param.Add(key, value);
        Analytics.CustomEvent(eventName, param);
    }
}
