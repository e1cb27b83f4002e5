using UnityEngine;

/// <summary>
/// A menu button: tapping it runs its task on the GameMaster.
/// </summary>
public class MenuButton : MonoBehaviour {
	public GameMaster.Task task;

	void OnEnable(){
		EasyTouch.On_SimpleTap += On_SimpleTap;
	}

	void OnDisable(){
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}

	void On_SimpleTap(Gesture gesture){
		if (gesture.pickedObject == gameObject){
			GameMaster.i.RunTask(task);
		}
	}
}
