/*
 * Ties one object's particles, light, Shake and audio to a single FX event. Start stores the
 * particle emission rate and switches everything off. PlayEvent switches it all on when the event
 * matches, and StopEvent switches it off again but leaves the audio playing.
 */
using UnityEngine;

public class EffectsScript : MonoBehaviour {

    public EffectsManager.FXEvent fxEvent;

    private ParticleSystem particle;
    private float emissionRate;
    private AudioSource _audio;

    private Shake shaker;

    void Start()
    {
        particle = this.gameObject.GetComponent<ParticleSystem>();
        _audio = this.gameObject.GetComponent<AudioSource>();

        if (particle)
        {
            // The inspector rate is kept as the full-intensity value, because StopEvent writes 0
            // into emissionRate.
            emissionRate = particle.emissionRate;
            particle.enableEmission = false;
        }

        if (this.GetComponent<Light>())
        {
            this.GetComponent<Light>().enabled = false;
        }

        shaker = this.gameObject.GetComponent<Shake>();
        if (shaker)
        {
            shaker.enabled = false;
        }
    }

    public void PlayEvent(EffectsManager.FXEvent e)
    {
        PlayEvent(e, 1);
    }

    public void PlayEvent(EffectsManager.FXEvent e, float val)
    {
        if (e == this.fxEvent)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            if (particle)
            {
                particle.enableEmission = true;
                // val scales the stored rate; a stored 50 with val 0.4 emits 20 per second.
                particle.emissionRate = emissionRate * val;
            }

            if (this.GetComponent<Light>())
            {
                this.GetComponent<Light>().enabled = true;
            }

            if (shaker)
            {
                shaker.enabled = true;
            }
            if (_audio)
            {
                // Play restarts the clip from the beginning if it is already playing.
                _audio.Play();
            }
        }
    }

    public void StopEvent(EffectsManager.FXEvent e)
    {
        if (e == this.fxEvent)
        {

            if (particle)
            {
                particle.enableEmission = false;
                particle.emissionRate = 0;
            }

            if (this.GetComponent<Light>())
            {
                this.GetComponent<Light>().enabled = false;
            }

            if (shaker)
            {
                shaker.enabled = false;
            }
        }
    }


    
}
