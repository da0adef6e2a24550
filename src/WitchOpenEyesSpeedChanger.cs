using UnityEngine;

/*
 * Attach this script to state in Animator
*/
public class WitchOpenEyesSpeedChanger : StateMachineBehaviour {

	/// <summary>
	/// Static, so it is shared by every instance and across scene loads. Only the first state entry
	/// in the process is skipped.
	/// </summary>
	private static bool firstStateEver = true;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// we need to skip first state, because it place witch to unattended state
		if (firstStateEver) {
			firstStateEver = false;
		} else {
			// A random speed from 0.3x to 3x gives each opening a different timing.
			animator.speed = Random.Range(0.3f, 3.0f);
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// reset speed when switching between states to avoid eye blinking
		animator.speed = 1.0f;
	}

}
