/*
 * Runs the tutorial overlay. The object starts hidden, and each Show method reactivates it and
 * plays a named Animator state, often after a short coroutine delay. TutorialStepStarted swaps in
 * the localized message for the current step, and CanDoWordInput lets gameplay gate word entry on
 * the Animator state. Two public flags track the hint and bonus sequences, and a dim sprite can be
 * shown and then hidden after three seconds.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour 
{
    public Text message;

    public bool hintTutorialInProgress;
    public bool bonusTutorialInProgress;

    public SpriteRenderer dim3d;

    /// <summary>
    /// Maps sparse step numbers to consecutive localization keys, so step 5 shows tutorial.step3
    /// and step 17 shows tutorial.step10. Any other step leaves the current text in place.
    /// </summary>
    public void TutorialStepStarted(int step)
    {
        Debug.Log("TutorialStepStarted: " + step);

        var language = LanguageManager.Instance;

        switch (step) 
        {
            case 1:
                message.text = language.GetTextValue("tutorial.step1");
                break;
            case 2:
                message.text = language.GetTextValue("tutorial.step2");
                break;
            case 5:
                message.text = language.GetTextValue("tutorial.step3");
                break;
            case 6:
                message.text = language.GetTextValue("tutorial.step4");
                break;
            case 8:
                message.text = language.GetTextValue("tutorial.step5");
                break;
            case 9:
                message.text = language.GetTextValue("tutorial.step6");
                break;
            case 11:
                message.text = language.GetTextValue("tutorial.step7");
                break;
            case 13:
                message.text = language.GetTextValue("tutorial.step8");
                break;
            case 15:
                message.text = language.GetTextValue("tutorial.step9");
                break;
            case 17:
                message.text = language.GetTextValue("tutorial.step10");
                break;
        }
    }

	void Start () 
    {
        // Hides both the dim sprite and the tutorial itself until a Show method activates it.
        dim3d.gameObject.SetActive(false);
        gameObject.SetActive(false);
	}
	
	void Update () 
    {
	    
	}

    /// <summary>
    /// Waits one second before playing the state. If the object is deactivated during the wait,
    /// Unity stops the coroutine and the state is not played.
    /// </summary>
    IEnumerator ShowWordsBackwardWithDelay() 
    {
        yield return new WaitForSeconds(1);

        // The Animator is switched back on before Play so that the requested state can run.
        var animator = GetComponent<Animator>();

        //fucking unity
        animator.enabled = true;

        animator.Play("TutorialStep8");
    }

    public void ShowWordsBackward()
    {
        // Activation has to come first because a coroutine cannot start on an inactive GameObject,
        // and Start leaves this object inactive.
        gameObject.SetActive(true);
        
        StartCoroutine(ShowWordsBackwardWithDelay());
    }

    public void ShowStep7() 
    {
        var animator = GetComponent<Animator>();
        animator.Play("TutorialStep7");
    }

    public void ShowStep6() 
    {
        var animator = GetComponent<Animator>();
        animator.Play("TutorialStep6");
    }

    public void ShowStep5() 
    {
        gameObject.SetActive(true);

        StartCoroutine(ShowStep5WithDelay());
    }

    IEnumerator ShowStep5WithDelay() 
    {
        yield return new WaitForSeconds(1);

        var animator = GetComponent<Animator>();

        animator.Play("TutorialStep5");
    }

    IEnumerator ShowStep1WithDelay() 
    {
        yield return new WaitForSeconds(1);
        
        var animator = GetComponent<Animator>();
        
        //fucking unity
        animator.enabled = true;

        animator.Play("TutorialStep1");
    }

    public void ShowStep1() 
    {
        Debug.Log("Tutorial: show step 1");

        gameObject.SetActive(true);
        
        StartCoroutine(ShowStep1WithDelay());
    }

    /// <summary>
    /// Sets the Animator's touched bool to true; nothing in this class sets it back to false.
    /// </summary>
    public void OnTouched() 
    {
        var animator = GetComponent<Animator>();
        animator.SetBool("touched", true);
    }

    /// <summary>
    /// Word input is allowed only while layer 0 is in the TutorialStep2 state.
    /// </summary>
    public bool CanDoWordInput() 
    {
        var animator = GetComponent<Animator>();
        return animator.GetCurrentAnimatorStateInfo(0).IsName("TutorialStep2");
    }

    public void ShowBonusTutorial() 
    {
        gameObject.SetActive(true);

        StartCoroutine(ShowBonusTutorialWithDelay());
    }

    /// <summary>
    /// Unlike ShowBonusTutorial, this plays its state at once with no coroutine delay.
    /// </summary>
    public void ShowBonusTutorialBeQuickMessage()
    {
        gameObject.SetActive(true);

        var animator = GetComponent<Animator>();
        
        //fucking unity
        animator.enabled = true;

        animator.Play("TutorialStep18");
    }

    public void ShowBonusTutorialStep2() 
    {
        // Marks the bonus sequence as running; this class does not clear the flag.
        bonusTutorialInProgress = true;

        var animator = GetComponent<Animator>();
        animator.Play("TutorialStep11");
    }

    public void ShowBonusTutorialStep3() 
    {
        var animator = GetComponent<Animator>();
        animator.Play("TutorialStep13");
    }

    IEnumerator ShowBonusTutorialWithDelay() 
    {
        // This delay is 0.3 s, shorter than the one-second waits used for steps 1 and 5 and for
        // the backward-words step.
        yield return new WaitForSeconds(0.3f);

        var animator = GetComponent<Animator>();

        //fucking unity
        animator.enabled = true;

        animator.Play("TutorialStep9");
    }

    public void ShowHintsTutorial() 
    {
        // The hint flag stays true until ShowHintsTutorialStep2 clears it.
        hintTutorialInProgress = true;
        Debug.Log("Tutorial: ShowHintsTutorial");

        gameObject.SetActive(true);

        var animator = GetComponent<Animator>();

        //fucking unity
        animator.enabled = true;
        
        animator.Play("TutorialStep15");
    }

    public bool IsHintsTutorialInProgress() 
    {
        return hintTutorialInProgress;
    }

    public bool IsBonusTutorialInProgress() 
    {
        return bonusTutorialInProgress;
    }

    public void ShowHintsTutorialStep2() 
    {
        hintTutorialInProgress = false;
        
        var animator = GetComponent<Animator>();
        animator.Play("TutorialStep17");
    }

    IEnumerator  HideDim3DByTimeout() 
    {
        yield return new WaitForSeconds(3);

        HideDim3D();
    }

    public void ShowDim3D() 
    {
        dim3d.gameObject.SetActive(true);

        // Each call starts its own 3 s timer, so a timer from an earlier call can hide a dim
        // sprite that was shown again later.
        StartCoroutine(HideDim3DByTimeout());
    }

    public void HideDim3D() 
    {
        dim3d.gameObject.SetActive(false);
    }
}
