using UnityEngine;
using UnityEngine.UI;

public class MinusScrollAnimation : MonoBehaviour
{
    public Text scrollsCount;

    /// <summary>
    /// Shows the number of scrolls taken and replays the animation from its start on base layer 0.
    /// </summary>
    public void Show(int minusScrollsCount)
    {
        scrollsCount.text = minusScrollsCount.ToString();
        Animator anim = GetComponent<Animator>();
        anim.Play("MinusOneScrollAnimation", 0, 0f);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
