using UnityEngine;

/// <summary>
/// New-hat dialog; OK destroys it.
/// </summary>
public class HatDialogBehaviour : MonoBehaviour
{
    public WitchHat witchHat;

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
