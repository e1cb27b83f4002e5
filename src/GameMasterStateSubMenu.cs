/*
 * Shows one of availableMenus, chosen by an integer passed to OnEnter, and keeps the game paused
 * while it is up. Exit resumes the game and hides the menu instead of destroying it. Entering
 * again with the same index reactivates that instance, and a different index replaces it.
 */
using UnityEngine;
using System;
using AK.Wwise;
using TMPro;

/*
 * Sub Menu
 */
[Serializable]
public class GameMasterStateSubMenu : FSMState
{
	[NonSerialized]
	public GameMaster Parent;

	public GameObject[] availableMenus;

	private GameObject menu_i;

	private float timer;

	private int current_index = -1;

    public GameMasterStateSubMenu() { }

	// This function is guaranteed to be the first one called with this type
	public override void OnEnter(object userData)
	{
		Debug.Log (string.Format ("{0}: Entering", this));

		// userData must be a boxed int that is a valid index into availableMenus; anything else
		// throws here or at the array access.
		int mode = (int)userData;

		if (!menu_i)
		{
			menu_i = GameObject.Instantiate(availableMenus[mode]);
			current_index = mode;
		}
		else
		{
			if (mode == current_index)
			{
				menu_i.SetActive(true);
			}
			else
			{
				GameObject.Destroy(menu_i);
				menu_i = GameObject.Instantiate(availableMenus[mode]);
				current_index = mode;
			}
		}

        timer = 0;

        Parent.Pause();

        TouchController.i.touchJoystickEnabled = false;
    }

	public override void OnUpdate()
	{
        // The game is paused again on every frame, not only on entry.
        Parent.Pause();

        // If the menu object has been destroyed elsewhere, the state falls back to the main menu.
        if (!menu_i)
		{
			Parent.GoToState(Parent.S_GameMasterMainMenu);
		}
		
		timer +=  Time.deltaTime;
	}
	
	public override void OnExit()
	{
		Debug.Log (string.Format ("{0}: Exiting", this));

        Parent.Resume();
        if (menu_i)
            menu_i.SetActive(false);

        TouchController.i.touchJoystickEnabled = true;
    }


}
