using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the level number and the progress of the level's task: words found, score or bonus
/// letters, each out of its goal. SetLevelNumer must come first, as the task type is read from it.
/// </summary>
public class LevelProgress : MonoBehaviour {

    private const float SCORE_COUNT_DURATION = 0.3f;

    public Text levelNumberText;
    public Text taskProgressText;

    private int levelNumber;
    private int wordsToFindCount;
    private int scorePointsTask;
    private int bonusLettersTask;

    public void SetLevelNumer(int levelNumber) {
        this.levelNumber = levelNumber;
        levelNumberText.text = levelNumber.ToString();
    }

    public void SetWordsToFindCount(int wordsToFindCount) {
        this.wordsToFindCount = wordsToFindCount;
    }

    public void SetScorePointsTask(int scorePointsTask) {
        this.scorePointsTask = scorePointsTask;
    }

    public void SetBonusLettersTask(int bonusLettersTask) {
        this.bonusLettersTask = bonusLettersTask;
    }

    /// <summary>
    /// Only the value of the level's own task type is shown. With animate the score counts up from
    /// scoreBefore to scoreAfter.
    /// </summary>
    public void UpdateLevelTask(int wordsFound, int scoreBefore, int scoreAfter, int bonusLettersCollected, bool animate) {
        switch (Singleton<LevelTaskManager>.Instance.GetTaskType(levelNumber)) {
            case LevelTaskManager.TaskType.WORDS:
                ShowProgress(wordsFound, wordsToFindCount);
                break;
            case LevelTaskManager.TaskType.SCORE:
                if (animate) {
                    StartCoroutine(AnimateScore(scoreBefore, scoreAfter));
                } else {
                    ShowProgress(scoreAfter, scorePointsTask);
                }
                break;
            case LevelTaskManager.TaskType.BONUS:
                SetBonusLettersText(bonusLettersCollected);
                break;
        }
    }

    public void SetBonusLettersText(int bonusLettersCollected) {
        ShowProgress(bonusLettersCollected, bonusLettersTask);
    }

    public void AnimateBounceOnVictory() {
        var animator = GetComponent<Animator>();
        animator.Play("LevelProgressBounce");
    }

    private IEnumerator AnimateScore(int scoreBefore, int scoreAfter) {
        float elapsed = 0f;
        float start = Time.time;
        while (elapsed < SCORE_COUNT_DURATION) {
            elapsed = Time.time - start;
            float progress = Mathf.Min(elapsed / SCORE_COUNT_DURATION, 1f);
            ShowProgress(Mathf.RoundToInt(scoreBefore + (scoreAfter - scoreBefore) * progress), scorePointsTask);
            yield return new WaitForEndOfFrame();
        }
        ShowProgress(scoreAfter, scorePointsTask);
    }

    private void ShowProgress(int value, int goal) {
        taskProgressText.text = value + "/" + goal;
    }
}
