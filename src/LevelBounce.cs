/*
 * Pulses the attached image's scale between 1 and 1.25, once per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBounce : MonoBehaviour {

    private Image glow;

    private float duration = 2f;
    private float max = 1.25f;
    private float min = 1f;

    // Use this for initialization
    void Start() {
        glow = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update() {
        float PI = 3.14159274F;
        float t = Time.time / this.duration * 2 * PI;
        // At 0 s |cos| is 1, which gives a scale of 1.25; at 0.5 s it is 0, which gives 1.
        float num = Mathf.Abs(Mathf.Cos(t)) * (max - min) + min;
        glow.rectTransform.localScale = new Vector3(num, num, num);
    }
}
