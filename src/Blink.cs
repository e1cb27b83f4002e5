/*
 * Flashes the object's renderer by toggling its visibility every blinkTime seconds while enabled,
 * always starting from hidden.
 */
using UnityEngine;

public class Blink : MonoBehaviour {
	public float blinkTime;
	
	private Renderer _renderer;
	
	// Use this for initialization
	void OnEnable () {
		if ( !_renderer ) _renderer = gameObject.GetComponent<Renderer>();
		_renderer.enabled = false;
		InvokeRepeating("Toggle", 0, blinkTime);
	}
	
	// Called when disabled
	void OnDisable () {
		CancelInvoke("Toggle");
	}
	
	void Toggle () {
		if ( _renderer.enabled ) {
			_renderer.enabled = false;
		} else {
			_renderer.enabled = true;
		}
	}
}
