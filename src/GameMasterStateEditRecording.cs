/*
 * Shows the recording editor once, then moves on to the ad state after more than half a second of
 * accumulated time.
 */
using UnityEngine;

[System.Serializable]
public class GameMasterStateEditRecording : FSMState {

	[System.NonSerialized]	public GameMaster	Parent;
	

	float	timer	=	0.0f;

	bool	recordingDisplayed	=	false;

	public override void OnEnter(){
		if (GameMaster.i.debug) Debug.Log(string.Format("{0}: Entering", this.ToString()));
		
		timer	=	0;
		recordingDisplayed	=	false;

		if (RecordManager.i){
			// With nothing recorded the flag starts true, so OnUpdate skips EditRecording and only
			// waits out the timer.
			if (!RecordManager.i.hasRecorded){
				recordingDisplayed	=	true;
			}
		}
	}
	
	public override void OnUpdate(){
		if (!recordingDisplayed){
			recordingDisplayed	=	true;
			if (RecordManager.i){
				RecordManager.i.EditRecording();
			}
		}
		
		
		if(timer > 0.5f){
			Parent.GoToState(Parent.S_GameMasterShowAd);
		}
		timer += Time.deltaTime;
	}
	public override void OnExit(){
		if (GameMaster.i.debug) Debug.Log(string.Format("{0}: Exiting", this.ToString()));
	}
}
