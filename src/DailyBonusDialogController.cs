using UnityEngine;

/// <summary>
/// Gives the daily gift of the current streak day and shows what it held.
/// </summary>
public class DailyBonusDialogController : MonoBehaviour
{
    public RectTransform canvas;
    public GameObject dailyBonusDialogPrefab;

    /// <summary>
    /// The gift is added before the dialog shows, so the caller's counters can be refreshed right
    /// after.
    /// </summary>
    public void ShowDialog()
    {
        int day = Singleton<PlayerStatsManager>.Instance.GetGiftDays();
        int scrolls = Singleton<PlayerStatsManager>.Instance.SCROLLS_DAILY_BONUSES[day - 1];
        int glows = Singleton<PlayerStatsManager>.Instance.HINTS_DAILY_BONUSES[day - 1];
        Debug.Log("DailyBonusDialogController: day " + day + ", scrolls = " + scrolls + ", glows = " + glows);
        Singleton<PlayerStatsManager>.Instance.AddScrollsCount(scrolls);
        Singleton<PlayerStatsManager>.Instance.AddGlowsCount(glows);

        GameObject dailyBonusDialog = Instantiate(dailyBonusDialogPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        dailyBonusDialog.SetActive(true);
        DailyBonusDialogBehaviour dailyBonusDialogBehaviour = dailyBonusDialog.GetComponent<DailyBonusDialogBehaviour>();
        dailyBonusDialogBehaviour.transform.SetParent(canvas);
        dailyBonusDialogBehaviour.transform.localPosition = new Vector3(0, 0, 0);
        dailyBonusDialogBehaviour.transform.localScale = new Vector3(1, 1, 1);
        dailyBonusDialogBehaviour.SetBonus(scrolls, glows);
    }
}
