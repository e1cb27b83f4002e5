/*
 * Plays a camera effect event when its object is switched on or off, and can close itself on
 * input. Enabling sends Action1 to the main camera through SendMessage about 15% of the time and
 * Action3 otherwise. Disabling sends Action1 and, with resumeOnDisable, resumes the GameMaster.
 * With disableOnFire, Fire or a tap of at least 0.4 deactivates the object once it has been
 * enabled for three seconds.
 */
using UnityEngine;

public class GlitchScreen : MonoBehaviour {
    
    public bool glitchEffectIn = true;
    public bool glitchEffectOut = true;
    public bool screenFilter = true;
    
    public float startDistort = 1.0f;
    public float endDistort = 0.15f;
    public float startRGB = 0.004f;
    public float endRGB = 0.001f;
    public float damp = 1.0f;
    
    public bool debug = false;
    
    public bool resetGame = false;
    public bool pauseOnStart = false;
    public bool resumeOnDisable = false;

    public bool disableOnFire = false;
    
    private GameObject uiCam = null;
    
    private float timer = 0;
    
    void Awake () 
    {
        uiCam = GameObject.FindWithTag("UICamera");
    }
    
    void OnEnable () 
    {
        if (glitchEffectIn)
        {
            if (Random.value <= 0.15f)
            {
                Camera.main.gameObject.SendMessage("PlayEvent", EffectsManager.FXEvent.Action1);
            }
            else
            {
               Camera.main.gameObject.SendMessage("PlayEvent", EffectsManager.FXEvent.Action3); 
            }
        }
        // The timer restarts here, so the three-second guard counts from each enabling.
        timer = 0;
    }
    
    void OnDisable()
    {
        if (glitchEffectOut && Camera.main)
        {
            Camera.main.gameObject.SendMessage("PlayEvent", EffectsManager.FXEvent.Action1);    
        }
        if (GameMaster.i)
        {
            if (resumeOnDisable)
            {
                GameMaster.i.Resume();
            }
        }
    }
    
	void Update ()
    {
        if (timer >= 3.0f && disableOnFire)
        {
            if (cInput.GetKey("Fire") || TouchController.i.tap >= 0.4f)
            {
                // Deactivating runs OnDisable, so the exit effect and the optional resume follow.
                gameObject.SetActive(false);
            }
        }
        
        timer += Time.deltaTime;

        if (debug)
        {
            Debug.Log(timer);
        }
	}
}
