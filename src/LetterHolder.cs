using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the letter field: the letter text, its glow and the bonus look. The letter text is
/// what the screen shows for the cell.
/// </summary>
public class LetterHolder : MonoBehaviour
{
    // lengths of the animator states, in seconds
    private const float BONUS_TO_TIME_LENGTH = 0.5f;
    private const float GLOW_FADE_OUT_LENGTH = 0.3f;
    private const float NEW_LETTER_LENGTH = 0.3f;

    public Text letter;
    public Image glow;
    public Image bonus;

    public int GetInitialFontSize()
    {
        return letter.fontSize;
    }

    public float GetLetterRectSize()
    {
        return letter.rectTransform.rect.height;
    }

    public void SetFontSize(int fontSize)
    {
        letter.fontSize = fontSize;
    }

    public void SetText(string text)
    {
        letter.text = text;
    }

    public void SetColor(Color color)
    {
        letter.color = color;
    }

    public Color GetColor()
    {
        return letter.color;
    }

    public void SetGlow(bool glow)
    {
        this.glow.gameObject.SetActive(glow);
    }

    /// <summary>
    /// Only placing a bonus with animate plays the placing sound and animation.
    /// </summary>
    public void SetBonus(bool bonused, bool animate)
    {
        bonus.gameObject.SetActive(bonused);
        if (bonused && animate)
        {
            MusicPlayer.Instance.PlayBonusLetterPlaced();
            GetComponent<Animator>().Play("BonusLetterPlaced");
        }
    }

    public float ConvertBonusToTime()
    {
        GetComponent<Animator>().Play("BonusToTime");
        return BONUS_TO_TIME_LENGTH;
    }

    public float FadeOutGlow()
    {
        GetComponent<Animator>().Play("LetterGlowFadeOut");
        return GLOW_FADE_OUT_LENGTH;
    }

    /// <summary>
    /// Comes after Explode or FadeOutGlow, so the glow they leave is switched off here.
    /// </summary>
    public float ShowNewLetter()
    {
        SetGlow(false);
        GetComponent<Animator>().Play("LetterShow");
        return NEW_LETTER_LENGTH;
    }

    public void Explode()
    {
        GetComponent<Animator>().Play("LetterExplode");
    }
}
