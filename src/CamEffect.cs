/*
 * On enable, sends the chosen effects event to the main camera's PlayEvent handler.
 */
using UnityEngine;

public class CamEffect : MonoBehaviour {
	
	public EffectsManager.FXEvent fxEvent;
		
	void OnEnable () {
		Camera.main.gameObject.SendMessage("PlayEvent", fxEvent);
	}
}
