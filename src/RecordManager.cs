/*
 * Runs a tappable record button that starts and stops Everyplay screen recording, and hides it
 * when recording is unsupported or not ready. The tap handler is added in OnEnable and removed in
 * OnDisable and OnDestroy, while the readiness handler lives from Awake to OnDestroy. isOn tracks
 * the current recording, and hasRecorded allows one edit or share of the last clip, with kills,
 * wave and shots attached as metadata.
 */
using UnityEngine;

public class RecordManager : MonoBehaviour {
	public static RecordManager i;

	public bool isActive;
	public GameObject recText;

	public bool isOn = false;
	private Renderer  _renderer;
	private Collider  _collider;
	private Color startColor;

	[HideInInspector]
	public bool hasRecorded = false;

	void Awake(){
		// Only the first instance becomes the shared i.
		if (i == null){
			i = this;
		}

		_renderer = gameObject.GetComponent<Renderer>();
		_collider = gameObject.GetComponent<Collider>();
		// Reading material gives this renderer its own material instance, so the red recording
		// colour stays on this button.
		startColor = _renderer.material.color;
		Everyplay.ReadyForRecording += ReadyForRecording;
	}

	
	void Start(){
		Off();
	}
	void OnEnable(){
		Debug.Log("Turning on recording button!");
		EasyTouch.On_SimpleTap += On_SimpleTap;

		isActive = true;
		
		// On unsupported devices the button is hidden and its collider is turned off, so it cannot
		// be tapped.
		if (!Everyplay.IsRecordingSupported()){
			Debug.Log ("Recording not supported! Turning off.");
			isActive = false;
		}
		
		if (isActive){
			Activate();
		}else{
			Deactivate();
		}
	}
	
	void Activate(){
		Debug.Log ("Activated!");
		isActive = true;
		_renderer.enabled = true;
		_collider.enabled = true;
		
		// Off returns early unless recording is on, so this only stops a recording that is already
		// running.
		Off ();
	}
	
	void Deactivate(){
		Debug.Log ("Deactivated!");
		isActive = false;
		
		_renderer.enabled = false;
		_collider.enabled = false;
		
		if (recText){
			recText.SetActive (false);
		}

		Off ();
	}
	
	void OnDisable(){
		UnsubscribeEvent();
	}
	
	void OnDestroy(){
		UnsubscribeEvent();
		Everyplay.ReadyForRecording -= ReadyForRecording;
	}
	
	void UnsubscribeEvent(){	
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}
	
	void ReadyForRecording(bool enabled) {
		Debug.Log ("ReadyForRecording activated");
		if (enabled) {
			Activate();

		} else {
			Deactivate();
		}
	}

	void On_SimpleTap (Gesture gesture){
		// The tap event fires for every tap, so only taps that picked this object toggle
		// recording.
		if (gesture.pickedObject == gameObject){
			if (isOn) {
				Off ();
			}else{
				On ();
			}
		}
	}

	void Off(){
		if (!isOn){
			return;
		}

		_renderer.material.color = startColor;

		if (recText){
			recText.SetActive (false);
		}

		isOn = false;
		Everyplay.StopRecording ();
	}
	void On(){
		if (isOn){
			return;
		}
		_renderer.material.color = Color.red;

		if (recText){
			recText.SetActive (true);
		}

		isOn = true;
		Everyplay.StartRecording ();

		hasRecorded = true;
	}

	public void EditRecording(){
		if (!hasRecorded){
			return;
		}
		
		if (Everyplay.IsRecording()){
			Off ();
		}
		
		if (!gameObject.activeSelf){
			return;
		}
		Everyplay.SetMetadata("kills", GameMaster.i.numberOfKills);
		// The wave is reported one-based, so enemyLevel 0 is sent as wave 1.
		Everyplay.SetMetadata("wave", EnemyManager.i.enemyLevel + 1);
		Everyplay.SetMetadata("shots_fired", GameMaster.i.numberOfShotsFired);

		Everyplay.PlayLastRecording();
		
		// Clearing the flag means each recording can be opened once, either for editing or for
		// sharing.
		hasRecorded = false;
	}
	public void ShareRecording(){
		if (!hasRecorded){
			return;
		}

		if (Everyplay.IsRecording()){
			Off ();
		}

		if (!gameObject.activeSelf){
			return;
		}

		Everyplay.SetMetadata("kills", GameMaster.i.numberOfKills);
		Everyplay.SetMetadata("wave", EnemyManager.i.enemyLevel + 1);
		Everyplay.SetMetadata("shots_fired", GameMaster.i.numberOfShotsFired);
		Everyplay.ShowSharingModal ();

		hasRecorded = false;
	}
}
