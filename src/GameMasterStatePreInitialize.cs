/*
 * Keeps a menu prefab on screen for preInitializeTime seconds and then moves to the splash state;
 * on exit it loads saved data and removes the menu shortly afterwards.
 */
using UnityEngine;
using System;
using AK.Wwise;
using TMPro;

[Serializable]
public class GameMasterStatePreInitialize : FSMState
{
	[NonSerialized]
	public GameMaster Parent;

	public GameObject menu;
	public float preInitializeTime;
	
	private GameObject menu_i;
	private float timer;

	
	//Constructor
	public GameMasterStatePreInitialize()
	{
	}

	public override void OnEnter()
	{
		if (Parent.debug)
		{
			Debug.Log (string.Format ("{0}: Entering", this));
		}

		timer = 0;
	}
	
	public override void OnUpdate()
	{
		if (!menu_i)
		{
			menu_i = GameObject.Instantiate(menu);
		}
		
		// The check comes before the increment, so a preInitializeTime of 0 leaves on the first
		// update.
		if (timer >= preInitializeTime)
		{
			Parent.GoToState(Parent.S_GameMasterSplash);
		}
		
		timer += Time.deltaTime;
	}
	
	public override void OnExit()
	{
		Parent.LoadData();

		// The menu is destroyed after three frames' worth of time rather than at once.
		if (menu_i)
			GameObject.Destroy(menu_i, Time.deltaTime * 3);

		if (Parent.debug)
		{
			Debug.Log (string.Format ("{0}: Exiting", this));
		}

	}
}
