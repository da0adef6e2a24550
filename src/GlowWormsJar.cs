using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The jar of glow worms on the game screen. Tapping it sends a worm to solve the current word.
/// </summary>
public class GlowWormsJar : MonoBehaviour {

    private const float WORM_FLIGHT_DURATION = 0.5f;

    public GameController gameController;
    public Text glowsCountText;

    public void Invalidate() {
        glowsCountText.text = Singleton<PlayerStatsManager>.Instance.GetGlowsCount().ToString();
    }

    public void AnimateHintTutorial() {
        var animator = GetComponent<Animator>();
        animator.Play("JarHintTutorial");
    }

    public void OnJarClicked() {
        StartCoroutine(SendGlowWorm());
    }

    /// <summary>
    /// The field takes no input while the worm flies. The hint is asked for only after the flag
    /// is cleared, because OpenHintByGlowWorm does nothing while a hint animation is in progress.
    /// </summary>
    private IEnumerator SendGlowWorm() {
        gameController.SetHintAnimationInProgress(true);
        var animator = GetComponent<Animator>();
        animator.Play("JarGlowWormFlight");
        yield return new WaitForSeconds(WORM_FLIGHT_DURATION);
        gameController.SetHintAnimationInProgress(false);
        gameController.OpenHintByGlowWorm();
    }
}
