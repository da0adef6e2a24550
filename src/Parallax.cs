/*
 * Moves a sky and a tree layer vertically each frame as fractions of the map scroll container's
 * position. The divisor sets how much slower each layer follows. Example: container y -500 gives
 * sky -100 with divisor 5 and trees about -495 with 1.01. X positions are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Parallax : MonoBehaviour
{

    public MapAct mapAct;
    public RectTransform backgroundSky;
    public RectTransform foregroundTrees;
    public float foregroundSpeed = 1.01f;
    public float backgroundSpeed = 5.0f;

    private RectTransform mapScrollContainer;

    private void Start()
    {
        // Fetched once, so the map act must have its scroll container ready before this Start
        // runs.
        mapScrollContainer = mapAct.GetMapScrollContainer();
    }

    void Update()
    {
        // Either layer may be left unassigned and is then skipped.
        if (backgroundSky != null)
        {
            Vector2 skyPos = backgroundSky.anchoredPosition;
            skyPos.y = (mapScrollContainer.anchoredPosition.y) / backgroundSpeed;
            backgroundSky.anchoredPosition = skyPos;
        }

        if (foregroundTrees != null)
        {
            Vector2 treesPos = foregroundTrees.anchoredPosition;
            treesPos.y = (mapScrollContainer.anchoredPosition.y) / foregroundSpeed;
            foregroundTrees.anchoredPosition = treesPos;
        }
    }
}
