/*
 * Times and ends a spawned effect. On each enable, fadeTimer starts at −fadeDelay and counts up.
 * Once it is positive and fade is set, an attached light dims; once disable is set and the timer
 * passes disableTime, the object is destroyed or deactivated. Deactivate stops particle emission
 * and sets disable, Fade sets fade and restarts the delay, and OnDisable puts the flags, emission
 * and light intensity back.
 */
using UnityEngine;

public class Effect : Actor {
    
    public float disableTime = -1;

    public float fadeSpeed = 1;

    public bool pauseDependent = true;

    private ParticleSystem _particleSystem;
    private Light _light;

    public bool disable;
    public bool fade;

    public float fadeDelay;
    private float fadeTimer;

    private float startLightIntensity;
    private float startParticleEmission;
    private bool startDisable;
    private bool startFade;

    public bool autoDestroy;

    public override void Awake () {
        base.Awake();
        startDisable = disable;
        startFade = fade;
    }

	void OnEnable () {
        _particleSystem = this.gameObject.GetComponent<ParticleSystem>();
        _light = this.gameObject.GetComponent<Light>();
        // Starting below zero makes fading wait fadeDelay seconds; fadeDelay 0.5 and fadeSpeed 2
        // start the dimming after 0.5 s and reach zero 0.5 s later.
        fadeTimer = -fadeDelay;
        if (_particleSystem)
        {
            startParticleEmission = _particleSystem.emissionRate;
        }
        if (_light)
        {
            startLightIntensity = _light.intensity;
        }
	}
	
	void Update () {
        if(GameMaster.i.isPaused && pauseDependent)
        {
            return;
        }

        fadeTimer += Time.deltaTime;
        if (fade && fadeTimer > 0 && _light)
        {
            _light.intensity = Mathf.Lerp(startLightIntensity, 0, fadeTimer * fadeSpeed);
        }

        // disableTime is read on the same timer; with the default −1 and no fade delay, a disabled
        // effect ends on its first unpaused update.
        if (disable && fadeTimer > disableTime)
        {
            if (autoDestroy)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
            
        }
    }

    // Undoes Deactivate and Fade, so an effect that is enabled again starts as it first did.
    void OnDisable () {
        disable = startDisable;
        fade = startFade;
        if (_particleSystem)
        {
            _particleSystem.emissionRate = startParticleEmission;
        }
        if (_light)
        {
            _light.intensity = startLightIntensity;
        }
    }

    public void Deactivate()
    {
        if (_particleSystem)
        {
            _particleSystem.emissionRate = 0;
        }
        disable = true;
    }

    public void Fade()
    {
        fade = true;
        fadeTimer = -fadeDelay;
    }
}
