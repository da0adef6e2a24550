using UnityEngine;

/// <summary>
/// Shows the new-hat dialog, whose witch wears the newly unlocked hat.
/// </summary>
public class HatDialogController : MonoBehaviour
{
    public RectTransform canvas;
    public GameObject hatDialogPrefab;

    public void ShowDialog()
    {
        GameObject hatDialog = Instantiate(hatDialogPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        hatDialog.SetActive(true);
        HatDialogBehaviour hatDialogBehaviour = hatDialog.GetComponent<HatDialogBehaviour>();
        hatDialogBehaviour.transform.SetParent(canvas);
        hatDialogBehaviour.transform.localPosition = new Vector3(0, 0, 0);
        hatDialogBehaviour.transform.localScale = new Vector3(1, 1, 1);
        // Set before the hat's Start, which is where it picks the hat to show.
        hatDialogBehaviour.witchHat.SetMaxHatOnStart(true);
    }
}
