/*
 * Drives the timebar flame by playing its run or lose state on the attached Animator. The FadeOut
 * coroutine fades the CanvasGroup in over FADE_IN_OUT_TIME, holds it in step with the animation,
 * then fades it out.
 */
using UnityEngine;
using System.Collections;

//fades in and out; manages the flame on the timebar
public class TimerFire : MonoBehaviour 
{
    private const float FADE_IN_OUT_TIME = 0.2f;

	void Start () 
    {
	    
	}
	
	void Update () 
    {
	}

    public void PlayFireRunAnimation() 
    {
        var animator = GetComponent<Animator>();
        animator.Play ("TimebarFireRun");
    }

    
    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(1f);

        var canvas = GetComponent<CanvasGroup>();
        // The flame starts fully transparent after the one-second wait, so the fade-in ramps up
        // from zero.
        canvas.alpha = 0;

        MusicPlayer.Instance.PlayScrollFire();

        float elapsed = 0f;
        float start = Time.time;
        // Alpha follows elapsed / 0.2 once per frame, so 0.1 s in gives 0.5.
        while (elapsed < FADE_IN_OUT_TIME)
        {
            elapsed = Time.time - start;
            float alpha = elapsed / FADE_IN_OUT_TIME;
            canvas.alpha = alpha;
        
            yield return new WaitForEndOfFrame();
        }

        // The last pass can leave alpha above 1, because elapsed is at or past 0.2 by then, so it
        // is pinned here.
        canvas.alpha = 1;
        
        //go in time with the animation

        yield return new WaitForSeconds(0.40000004f);


        elapsed = 0f;
        start = Time.time;
        // The fade-out mirrors the fade-in using 1 - elapsed / 0.2, and alpha is pinned to 0
        // afterwards.
        while (elapsed < FADE_IN_OUT_TIME)
        {
            elapsed = Time.time - start;
            float alpha = elapsed / FADE_IN_OUT_TIME;
            canvas.alpha = 1 - alpha;
            
            yield return new WaitForEndOfFrame();
        }

        canvas.alpha = 0;
        
    }

    public void Burn() 
    {
        var animator = GetComponent<Animator>();
        animator.Play ("TimebarFireLose");
    }


}
