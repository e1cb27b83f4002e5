/*
 * Shows the menu screen while the game is paused, creating the screen on first entry and
 * reactivating it afterwards. Pause is repeated every frame, and exiting hides the menu, calls
 * Resume with 0.5 and re-enables the touch joystick.
 */
using UnityEngine;

[System.Serializable]
public class GameMasterStateMainMenu : FSMState {

	[System.NonSerialized]	public GameMaster	Parent;
	public GameObject	menuScreen;


	GameObject			menu_i;
	float				timer;
	
	public override void OnEnter(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Entering", this.ToString()));
		timer		=	0;

		//Instantiate pause screen
		if (!menu_i){
			menu_i	=	Instantiate(menuScreen) as GameObject;
		} else {
			menu_i.SetActive(true);
		}

		Parent.Pause();
		TouchController.i.touchJoystickEnabled	=	false;
	}
	
	public override void OnUpdate(){
		Parent.Pause();
		timer	+=	Time.deltaTime;
	}
	public override void OnExit(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Exiting", this.ToString()));
		menu_i.SetActive(false);
		Parent.Resume(0.5f);

		TouchController.i.touchJoystickEnabled	=	true;
	}

}
