/*
 * Asks the ad manager to show an ad on entry and then picks the next state. A requested ad that
 * has been displayed leads to the main menu. A missing ad manager, or an ad that was not started,
 * leads to mode select.
 */
using UnityEngine;
using System;
using AK.Wwise;
using TMPro;

[Serializable]
public class GameMasterStateShowAd : FSMState
{
	[NonSerialized]
	public GameMaster Parent;

	private float timer;
	
	private bool adDisplayed;
	private bool waitForAd;


    public GameMasterStateShowAd() { }

	// This function is guaranteed to be the first one called with this type
	public override void OnEnter()
	{
		if (GameMaster.i.debug)
		{
			Debug.Log(string.Format("{0}: Entering", this));
		}

		timer = 0;

		adDisplayed = false;
		waitForAd = false;

		//Display ad
		if (Parent.adManager)
		{
			// ShowAd's return value decides whether to wait: true keeps the state here until the
			// manager reports adDisplayed.
			waitForAd = Parent.adManager.ShowAd();
		}

        TouchController.i.touchJoystickEnabled = false;
	}

	public override void OnUpdate()
	{
		// If there is a manager and waitForAd is true but no ad has been displayed yet, no branch
		// fires and the state keeps waiting.
		if (!Parent.adManager)
		{
			Parent.GoToState(Parent.S_GameMasterModeSelect);
		}
		else if (Parent.adManager.adDisplayed && waitForAd)
		{
			Parent.GoToState(Parent.S_GameMasterMainMenu);
		}
		else if (!waitForAd)
		{
			Parent.GoToState(Parent.S_GameMasterModeSelect);
		}
		
		timer += Time.deltaTime;
	}
	
    public override void OnExit()
    {
		if (GameMaster.i.debug)
    	{
			Debug.Log(string.Format("{0}: Exiting", this));
    	}
       
        TouchController.i.touchJoystickEnabled = true;
    }
}
