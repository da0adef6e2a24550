using UnityEngine;

/// <summary>
/// Shows the mana as a share of the full orb.
/// </summary>
public class ManaOrb : MonoBehaviour {

	public VerticalProgressBar manaBar;
	public ParticleSystem manaParticles;

	public void SetManaValue(int manaValue) {
		int max = Singleton<LevelTaskManager>.Instance.GetMaxManaValue();
		manaBar.SetValue(manaValue * 100f / max);
	}

	/// <summary>
	/// One particle leaves the orb for each point.
	/// </summary>
	public void ShootBackManaPoints(int points) {
		manaParticles.Emit(points);
	}
}
