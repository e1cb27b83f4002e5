/*
 * Shows the end-of-round score menu with the kill count and keeps the touch joystick off while it
 * is up. It moves to the recording editor when the menu disappears, or when Fire or Start is
 * pressed after one second.
 */
using UnityEngine;
using System;
using AK.Wwise;
using TMPro;

/*
 * Scoreboard and Replay Recording
 */
[Serializable]
public class GameMasterStateScoreMenu : FSMState
{
	[NonSerialized]
  public GameMaster Parent;

  public GameObject scoreMenuPrefab;

  private GameObject menu_i;
  private float timer;

  public GameMasterStateScoreMenu()
  {

  }

    // This function is guaranteed to be the first one called with this type
  public override void OnEnter()
  {
	    if (GameMaster.i.debug)
    	{
      Debug.Log (string.Format ("{0}: Entering", this));
    	}

    // The menu is created only if none exists, so the kill count is written once for each
    // instance.
    if (!menu_i)
    {
      menu_i = GameObject.Instantiate(scoreMenuPrefab);
      menu_i.GetComponentInChildren<ValueDisplay>().value = Parent.numberOfKills;
    }
    timer = 0.0f;

    TouchController.i.touchJoystickEnabled = false;
  }

  public override void OnUpdate()
  {
    if (!menu_i)
    {
      Parent.GoToState(Parent.S_GameMasterEditRecording);
    }

    if (cInput.GetKeyDown("Fire") || cInput.GetKeyDown("Start"))
    {
      // Presses in the first second are ignored, so a press made as the menu appears cannot skip
      // it.
      if (timer > 1.0f)
      {
        Parent.GoToState(Parent.S_GameMasterEditRecording);
      }
    }

    timer += Time.deltaTime;
  }

    public override void OnExit()
    {
    if (GameMaster.i.debug)
    	{
      Debug.Log (string.Format ("{0}: Exiting", this));
    	}

    // The menu is destroyed on each exit, so the next entry builds a fresh one with the current
    // kill count.
    GameObject.Destroy(menu_i);

    TouchController.i.touchJoystickEnabled = true;
    }

}
