using UnityEngine;

/// <summary>
/// Keeps the glow worm's active state in step with the glowWormActive flag, which an animation or
/// other script may toggle.
/// </summary>
public class MenuParticlesAnimationHolder : MonoBehaviour
{
    public GameObject glowWorm;
    public GameObject lightPath;
    public bool glowWormActive;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    //Glow worm control
    void Update()
    {
        // Only calls SetActive when the state differs, so enabling events are not fired every
        // frame.
        if (glowWorm.activeSelf != glowWormActive)
        {
            glowWorm.SetActive(glowWormActive);
        }

    }
}
