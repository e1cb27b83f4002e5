/*
 * Plays a one-shot glitch on the UI camera's VideoPostProcess each time the object is enabled.
 * Tracking, chromatic aberration and squiggle ease from the values read in Awake toward the ending
 * fields and back, and then the object deactivates itself. OnEnable picks random fade-in and
 * fade-out times and sets resetTimer, which the next LateUpdate turns into new random ease curves.
 * OnEnable and OnDisable both write the Awake values back to the filter, so those values are the
 * resting look.
 */
using UnityEngine;

public class Effect_CamSwitchChannel : MonoBehaviour {

    public Vector2 fadeInTimeRange;

    public Vector2 fadeOutTimeRange;

    private float fadeInTime = 0;

    private float fadeOutTime = 0;

    public bool resetTimer = false;

    private GameObject uiCam;
    private VideoPostProcess filter;

    public float endingTracking = 1;
    public float endingAberration = 1;
    public float endingSquiggle = 1;

    private float startingTracking;
    private float startingAberration;
    private float startingSquiggle;

    //time increases from 0 to 1 then back to 0
    public float wantedTracking;
    public float wantedAberration;
    public float wantedSquiggle;
    public float timer;
    public float ease;
    private Tweaser.EaseType easeTypeOutTracking;
    private Tweaser.EaseType easeTypeOutAberration;
    private Tweaser.EaseType easeTypeOutSquiggle;
    private Tweaser.EaseType easeTypeInTracking;
    private Tweaser.EaseType easeTypeInAberration;
    private Tweaser.EaseType easeTypeInSquiggle;

    private float trackingFrequency;

    void Awake()
    {
        uiCam = GameObject.FindWithTag("UICamera");
        filter = uiCam.GetComponent<VideoPostProcess>();
        startingTracking = filter.tracking;
        startingAberration = filter.chromaticAberration;
        startingSquiggle = filter.squiggleDistort;
    }

    void Start()
    {
        // Start runs after the first OnEnable and overrides it, so an object already active when
        // the scene loads skips the glitch, and LateUpdate switches it off on its first frame.
        timer = 2;
        resetTimer = false;
    }

    void OnEnable()
    {
        // The frequency of the tracking jitter is picked anew for each playback.
        trackingFrequency = Random.Range(1f, 15);
        filter.tracking = startingTracking;
        filter.chromaticAberration = startingAberration;
        filter.squiggleDistort = startingSquiggle;
        wantedTracking = startingTracking;
        wantedAberration = startingAberration;
        wantedSquiggle = startingSquiggle;
        // Random.value is shaped by easeInOutQuint before the lerp, so durations gather near the
        // two ends of each range.
        fadeInTime = Mathf.Lerp(fadeInTimeRange.x, fadeInTimeRange.y, Tweaser.easeInOutQuint(Random.value));
        fadeOutTime = Mathf.Lerp(fadeOutTimeRange.x, fadeOutTimeRange.y, Tweaser.easeInOutQuint(Random.value));

        timer = 0;
        resetTimer = true;
    }

    void OnDisable()
    {
        filter.tracking = startingTracking; 
        filter.chromaticAberration = startingAberration;
        filter.squiggleDistort = startingSquiggle;
    }

    void LateUpdate()
    {
        if (resetTimer)
        {
            ResetTimer();
        }
        // timer runs from 0 to 1 over fadeInTime and from 1 to 2 over fadeOutTime; past 2 the
        // playback is over.
        if (timer > 2)
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
            return;
        }
        
        float tracking;
        float aberration;
        float squiggle;
        if (timer < 1)
        {
            timer += (Time.deltaTime / Mathf.Max(fadeInTime, 0.0001f));
            ease = timer;
            tracking = Tweaser.ease(ease, easeTypeOutTracking);
            aberration = Tweaser.ease(ease, easeTypeOutAberration);
            squiggle = Tweaser.ease(ease, easeTypeOutSquiggle);
        }
        else
        {
            timer += (Time.deltaTime / Mathf.Max(fadeOutTime, 0.0001f));
            // In the second half, ease runs back from 1 to 0; timer 1.25 gives ease 0.75.
            ease = 1 - Mathf.Min(timer - 1, 1);
            tracking = Tweaser.ease(ease, easeTypeInTracking);
            aberration = Tweaser.ease(ease, easeTypeInAberration);
            squiggle = Tweaser.ease(ease, easeTypeInSquiggle);
        }

        // Perlin noise shifted by −0.5 and scaled by 0.6 adds about ±0.3 of jitter, so tracking
        // flickers instead of sweeping smoothly.
        wantedTracking = Mathf.Lerp(startingTracking, endingTracking, tracking) + (Mathf.PerlinNoise(timer * trackingFrequency, 0) - 0.5f) * 0.6f;
        wantedAberration = Mathf.Lerp(startingAberration, endingAberration, aberration);
        wantedSquiggle = Mathf.Lerp(startingSquiggle, endingSquiggle, squiggle);

        filter.tracking = wantedTracking;
        filter.chromaticAberration = wantedAberration;
        filter.squiggleDistort = wantedSquiggle;

    }

    void ResetTimer()
    {
        resetTimer = false;
        timer = 0;
        // Fade-in tracking stays linear; the other five curves are drawn anew for each playback.
        easeTypeOutTracking = Tweaser.EaseType.Linear;
        easeTypeOutAberration = Tweaser.randomEaseType();
        easeTypeOutSquiggle = Tweaser.randomEaseType();
        easeTypeInTracking = Tweaser.randomEaseType();
        easeTypeInAberration = Tweaser.randomEaseType();
        easeTypeInSquiggle = Tweaser.randomEaseType();
    }
}
