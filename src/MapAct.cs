using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One act of the map, 50 level points. A looped act prefab serves many acts, so the points are
/// named by level when the act is set. The act's next and previous buttons hand their clicks to
/// the scene's MapController, which a prefab cannot point at.
/// </summary>
public class MapAct : MonoBehaviour
{
    public GameObject pointsContainer;

    private int actNumber;
    private MapController mapController;
    private RectTransform mapScrollContainer;

    /// <summary>
    /// Points are named from the bottom up, (act - 1) * 50 + 1 onward, and each reads its level's
    /// progress at once, as MapController looks them up by name right after.
    /// </summary>
    public void SetActNumber(int actNumber)
    {
        this.actNumber = actNumber;
        int level = (actNumber - 1) * LevelManager.LEVELS_PER_ACT + 1;
        foreach (Transform point in pointsContainer.transform)
        {
            point.name = level.ToString();
            point.GetComponent<LevelPointScript>().FetchLevelProgress();
            level++;
        }
    }

    public void SetMapController(MapController mapController)
    {
        this.mapController = mapController;
    }

    public void SetMapScrollContainer(RectTransform mapScrollContainer)
    {
        this.mapScrollContainer = mapScrollContainer;
    }

    public RectTransform GetMapScrollContainer()
    {
        return mapScrollContainer;
    }

    /// <summary>
    /// Solved levels and open ones keep taking taps; locked points above them stop. Only the
    /// point buttons are touched, so the current point keeps its glow.
    /// </summary>
    public void SetActiveLevelsCount(int lastSolvedLevel)
    {
        foreach (Transform point in pointsContainer.transform)
        {
            int level = int.Parse(point.name);
            bool active = level <= lastSolvedLevel || Singleton<LevelManager>.Instance.GetStarsCount(level) >= 0;
            foreach (Transform child in point)
            {
                if (child.tag == "Point")
                {
                    child.GetComponent<Button>().interactable = active;
                }
            }
        }
    }

    public void OnNextActClicked()
    {
        GoToAct(actNumber + 1);
    }

    /// <summary>
    /// The first act has no act before it.
    /// </summary>
    public void OnPreviousActClicked()
    {
        if (actNumber > 1)
        {
            GoToAct(actNumber - 1);
        }
    }

    private void GoToAct(int act)
    {
        switch (act)
        {
            case 1:
                mapController.OnGoToFirstActPressed();
                break;
            case 2:
                mapController.OnGoToSecondActPressed();
                break;
            case 3:
                mapController.OnGoToThirdActPressed();
                break;
            case 4:
                mapController.OnGoToFourthActPressed();
                break;
            case 5:
                mapController.OnGoToFifthActPressed();
                break;
            default:
                mapController.OnGoToLoopedAct(act);
                break;
        }
    }
}
