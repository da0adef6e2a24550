// Stand-in for the Standard Assets blur image effect (UnityStandardAssets.ImageEffects.Blur).
// Only its enabled flag, inherited from Behaviour, is used.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour { }
}
