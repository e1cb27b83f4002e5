/*
 * Counts play time and, once ShowAd is called after timeUntilAdDisplayed seconds of it, shows an
 * ad screen for a fixed wait. ShowAd starts DelayedAdification, which resets the timer, creates
 * the screen on first use or reactivates it, calls GameMaster.i.Pause and starts a four-second
 * wait. When the wait ends, HandleShowResult sets adDisplayed, and the next Update hides the
 * screen.
 */
using UnityEngine;
using System.Collections;

public class AdManager : MonoBehaviour {

    public Transform adScreen;

    private Transform adScreen_i;

    public float timeUntilAdDisplayed;

    public bool adDisplayed;

    public float timer;

	// Use this for initialization
	void Start () {
        adDisplayed = false;
        timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
	    if(adDisplayed && adScreen_i)
        {
            adScreen_i.gameObject.SetActive(false);
        }
        // The timer grows only while a game is in progress and not paused, so the gap between ads
        // is measured in play time.
        if (!GameMaster.i.isPaused && GameMaster.i.gameInProgress)
        {
            timer += Time.deltaTime;
        }
	}

    public bool ShowAd()
    {
        if(timer < timeUntilAdDisplayed)
        {
            return false;
        }
        // adDisplayed is cleared here and set again by HandleShowResult when the ad screen's wait
        // in DisplayUnityAd ends.
        adDisplayed = false;
        StartCoroutine(DelayedAdification(0));
        return true;
    }

    IEnumerator DelayedAdification(float delay)
    {
        yield return new WaitForSeconds(delay);
        timer = 0;
        if (!adScreen_i)
        {
            adScreen_i = Instantiate(adScreen);
        }
        else
        {
            adScreen_i.gameObject.SetActive(true);
        }
        GameMaster.i.Pause();
        StartCoroutine(DisplayUnityAd(4));
    }

    IEnumerator DisplayUnityAd(float delay)
    {
        yield return new WaitForSeconds(delay);
        HandleShowResult();
    }

    void HandleShowResult()
    {
        adDisplayed = true;
    }
}
