using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spell buttons and the mana orb of the game screen. Every spell costs a full orb.
/// </summary>
public class SpellBoard : MonoBehaviour {

    /// <summary>
    /// In the order the spells are learned: after levels 5, 27 and 56.
    /// </summary>
    public enum Spell { TIME, FROST, EYE }

    public interface SpellBoardListener {
        void OnSpellCasted(int manaPointsUsed, Spell spell);
    }

    public ManaOrb manaOrb;

    /// <summary>
    /// One button per spell, in Spell order.
    /// </summary>
    public Button[] spellButtons;

    private SpellBoardListener listener;
    private int manaValue = 0;

    public void SetSpellBoardListener(SpellBoardListener listener) {
        this.listener = listener;
    }

    /// <summary>
    /// Shows the first count spells and hides the rest.
    /// </summary>
    public void SetSpellsAvailable(int count) {
        for (int i = 0; i < spellButtons.Length; i++) {
            spellButtons[i].gameObject.SetActive(i < count);
        }
    }

    /// <summary>
    /// The sound plays only when the mana comes up to the cost, not again while it stays there.
    /// </summary>
    public void SetManaValue(int manaValue) {
        int cost = GetSpellCost();
        if (this.manaValue < cost && manaValue >= cost) {
            MusicPlayer.Instance.PlayEnoughManaToCastSpell();
        }
        this.manaValue = manaValue;
        manaOrb.SetManaValue(manaValue);
    }

    public void OnTimeSpellClicked() {
        CastSpell(Spell.TIME);
    }

    public void OnFrostSpellClicked() {
        CastSpell(Spell.FROST);
    }

    public void OnEyeSpellClicked() {
        CastSpell(Spell.EYE);
    }

    /// <summary>
    /// The mana is not changed here; the listener spends it and sets the new value back.
    /// </summary>
    private void CastSpell(Spell spell) {
        int cost = GetSpellCost();
        if (manaValue < cost) {
            Debug.Log("SpellBoard: not enough mana for " + spell + ", " + manaValue + " of " + cost);
            return;
        }
        listener.OnSpellCasted(cost, spell);
    }

    private int GetSpellCost() {
        return Singleton<LevelTaskManager>.Instance.GetMaxManaValue();
    }
}
