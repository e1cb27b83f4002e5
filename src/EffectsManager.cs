/*
 * Passes each FX event on to every EffectsScript found under this object when Start runs; each
 * script reacts only to its own event. The one-argument PlayEvent passes an intensity of 1, which
 * the scripts use to scale particle emission.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {

    public enum FXEvent { Jump, Fire1, Fire2, Death, Charging, Charged, Warning1, Warning2, Warning3, Action1, Action2, Action3, Powerup1, Powerup2, Powerup3, Ambiance1, Ambiance2, Ambiance3, Land1, Hit1, Hit2, Hit3, Select1, Select2, Select3};

    private EffectsScript[] FXScripts;

	void Start () {
        FXScripts = this.gameObject.GetComponentsInChildren<EffectsScript>();
	}

    public void PlayEvent(FXEvent e)
    {
        PlayEvent(e, 1.0f);
    }

    public void PlayEvent(FXEvent e, float val)
    {
        foreach (EffectsScript script in FXScripts)
        {
            script.PlayEvent(e, val);
        }

    }

    public void StopEvent(FXEvent e)
    {
        foreach (EffectsScript script in FXScripts)
        {
            script.StopEvent(e);
        }
    }
	

}
