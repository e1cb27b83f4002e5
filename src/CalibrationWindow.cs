/*
 * Pops the window up from half scale, waits 0.2 seconds before accepting any key, calibrates
 * cInput, then shrinks the window and destroys it.
 */
using UnityEngine;

public class CalibrationWindow : MonoBehaviour {
	
	private float timer;
	private Vector3 startScale, wantedScale;
	private bool destroying;
	
	void Awake () {
		startScale = transform.localScale;
		wantedScale = startScale * 0.5f;
		transform.localScale = wantedScale;
	} 
	
	// Use this for initialization
	void Start () {
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if ( timer > 0.2f ) {
			if ( destroying ) {
				Destroy(gameObject);
			} else {
				if ( cInput.anyKeyDown ) {
					cInput.Calibrate();
					destroying = true;
					timer = 0;
				}
			}
		}
		
		if ( !destroying ) {
			// timer * 5 reaches 1 at 0.2 seconds, so each scale animation spans the same 0.2
			// seconds as the input delay.
			transform.localScale = wantedScale + (startScale - wantedScale) * Tweaser.easeOutBack(timer * 5);
		} else {
			transform.localScale = startScale + (wantedScale - startScale) * Tweaser.easeInQuad(timer * 5);
		}
		
		timer += Time.deltaTime;
	}
}
