using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily gift dialog showing the scrolls and glows given; OK destroys it.
/// </summary>
public class DailyBonusDialogBehaviour : MonoBehaviour
{
    public Text scrollsCountText;
    public Text glowsCountText;

    public void SetBonus(int scrolls, int glows)
    {
        scrollsCountText.text = scrolls.ToString();
        glowsCountText.text = glows.ToString();
    }

    public void OnOkClicked()
    {
        RemoveDialog();
    }

    private void RemoveDialog()
    {
        transform.parent = null;
        Destroy(gameObject);
    }
}
