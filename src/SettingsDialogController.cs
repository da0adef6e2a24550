using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;

using SmartLocalization;

/*
 * Attach this script as a parent object to Canvas
*/
public class SettingsDialogController : MonoBehaviour
{

    public RectTransform canvas;
    public GameObject settingsDialogPrefab;





    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call creates a new dialog under canvas. Calling it twice shows two dialogs.
    /// </summary>
    public void ShowDialog()
    {
        GameObject clone = Instantiate(settingsDialogPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        clone.SetActive(true);

        SettingsDialogBehaviour script = clone.GetComponent<SettingsDialogBehaviour>();
        // SetParent keeps the world position by default, so local position and scale are reset
        // afterwards to centre the dialog at 1:1.
        script.transform.SetParent(canvas);
        script.transform.localPosition = new Vector3(0, 0, 0);
        script.transform.localScale = new Vector3(1, 1, 1);
    }
}
