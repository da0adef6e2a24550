using UnityEngine;

/// <summary>
/// The frost overlay of the time bar; GameController bursts its particles when frost is cast.
/// </summary>
public class FrozenTimeBar : MonoBehaviour {

    public ParticleSystem particles;
}
