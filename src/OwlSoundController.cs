/*
 * Sets three owl sound sources to full volume or silence from the player's sound setting, once
 * when the object starts; later changes to that setting are not applied here.
 */
using UnityEngine;

public class OwlSoundController : MonoBehaviour
{
    public AudioSource owlSound1;
    public AudioSource owlSound2;
    public AudioSource owlSound3;
    //Owl sound 
    void Start()
    {
        owlSound1.volume = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled() ? 1f: 0f;
        owlSound2.volume = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled() ? 1f : 0f;
        owlSound3.volume = Singleton<PlayerStatsManager>.Instance.IsSoundEnabled() ? 1f : 0f;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
