using UnityEngine;

/// <summary>
/// A switch of the settings dialog; its tick shows when it is on.
/// </summary>
public class CheckBox : MonoBehaviour
{
    public GameObject tick;

    private bool toggled;

    public bool IsToggled()
    {
        return toggled;
    }

    public void SetToggled(bool toggled)
    {
        this.toggled = toggled;
        tick.SetActive(toggled);
    }

    public void OnClick()
    {
        SetToggled(!toggled);
    }
}
