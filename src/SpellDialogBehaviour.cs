/*
 * Spell dialog: fills the icon, name and description of a learned spell from localized text, and
 * closes itself on OK.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SpellDialogBehaviour : MonoBehaviour {

    public Image spellIcon;
    public Text spellName;
    public Text spellDesc;

    /// <summary>
    /// Indexed by spell: 0 TIME, 1 FROST, 2 EYE, so at least three entries are needed.
    /// </summary>
    public Sprite[] sprites;

    public void OnOkClicked()
    {
        RemoveDialog();
    }

    private void RemoveDialog()
    {
        transform.parent = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Other Spell values leave the fields as the prefab set them.
    /// </summary>
    public void SetSpell(SpellBoard.Spell spell)
    {
        LanguageManager lm = LanguageManager.Instance;
        switch (spell)
        {
            case SpellBoard.Spell.TIME:
                spellIcon.sprite = sprites[0];
                spellName.text = lm.GetTextValue("spell.sandclock.name");
                spellDesc.text = lm.GetTextValue("spell.sandclock.desc");
                break;
            case SpellBoard.Spell.FROST:
                spellIcon.sprite = sprites[1];
                spellName.text = lm.GetTextValue("spell.frost.name");
                spellDesc.text = lm.GetTextValue("spell.frost.desc");
                break;
            case SpellBoard.Spell.EYE:
                spellIcon.sprite = sprites[2];
                spellName.text = lm.GetTextValue("spell.eye.name");
                spellDesc.text = lm.GetTextValue("spell.eye.desc");
                break;
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
