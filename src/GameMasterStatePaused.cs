/*
 * Broadcasts Pause to every direct child of the parent on entry and Resume on exit, with the touch
 * joystick disabled in between. The state pops itself once the parent is no longer paused.
 */
using UnityEngine;

[System.Serializable]
public class GameMasterStatePaused : FSMState {

	[System.NonSerialized]	public GameMaster	Parent;

	float				deltaTime;
	
	public override void OnEnter(){
		Debug.Log(string.Format("{0}: Entering", this.ToString()));
		foreach (Transform child in Parent.transform) {
			// DontRequireReceiver lets children without a Pause handler be skipped without an
			// error.
			child.gameObject.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
		}
		TouchController.i.touchJoystickEnabled	=	false;
	}
	
	public override void OnUpdate(){
		//Check if player press pause a second time
		if (!Parent.isPaused){
			Parent.PopState();
		}
	}
	public override void OnExit(){
		Debug.Log(string.Format("{0}: Exiting", this.ToString()));
		foreach (Transform child in Parent.transform) {
			child.gameObject.SendMessage("Resume", SendMessageOptions.DontRequireReceiver);
		}
		TouchController.i.touchJoystickEnabled	=	true;
	}

}
