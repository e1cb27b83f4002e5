/*
 * Plays the splashScreens prefabs one after another and then goes to the main menu, with the touch
 * joystick off the whole time. index counts the screens created so far, currentSplash holds the
 * one on screen, and timer measures how long it has been shown. A screen can advance only after
 * screenTime. When tapToExit is set, it also needs Start or Fire held, a tap of at least 0.4, or
 * autoExitTime to pass.
 */
using UnityEngine;
using System;
using AK.Wwise;
using TMPro;

/*
 * Splash
 */
[Serializable]
public class GameMasterStateSplash : FSMState
{
	[NonSerialized]
    public GameMaster Parent;

    public GameObject [] splashScreens;
    public float screenTime;
    public float autoExitTime;
    public bool tapToExit;

    private GameObject currentSplash;
    private int index;
    private float timer;


    public GameMasterStateSplash() { }

    // This function is guaranteed to be the first one called with this type
    public override void OnEnter()
    {
        if (Parent.debug)
        {
            Debug.Log (string.Format ("{0}: Entering", this));
        }

        currentSplash = null;
        index = 0;

        timer = 0;

        TouchController.i.touchJoystickEnabled = false;
    }

    public override void OnUpdate()
    {
        //Missing splash screens
        if (splashScreens.Length == 0)
        {
            Parent.GoToState(Parent.S_GameMasterMainMenu);
            return;
        }

        //Load the first splash screen
        if (currentSplash == null && index == 0)
        {
            currentSplash = GameObject.Instantiate(splashScreens[index]) as GameObject;
            index++;
        }

        bool playerSkip = false;
        if (cInput.GetKey("Start") || cInput.GetKey("Fire") || TouchController.i.tap >= 0.4f)
        {
            playerSkip = true;
        }

        //New splash screen exit details
        if (playerSkip || !tapToExit || timer >= autoExitTime)
        {
            if (timer >= screenTime)
            {
                //Still have more splash screens
                if (index < splashScreens.Length)
                {
                    if (currentSplash)
                    {
                        GameObject.Destroy(currentSplash);
                        currentSplash = null;
                    }

                    currentSplash = GameObject.Instantiate(splashScreens[index]) as GameObject;

                    index++;
                    // Reset so each new screen gets its own full screenTime and autoExitTime.
                    timer = 0;
                }
                else
                {
                    //All splash screens displayed
                    if (currentSplash)
                    {
                        GameObject.Destroy(currentSplash);
                        currentSplash = null;
                    }
                    // Reached once the last screen has had its time; with three screens this is
                    // the third advance after the first screen appears.
                    Parent.GoToState(Parent.S_GameMasterMainMenu);
                }
            }
        }

        //Increment timer by dt
        timer += Time.deltaTime;
    }

    public override void OnExit()
    {
        if (Parent.debug)
        {
            Debug.Log (string.Format ("{0}: Exiting", this));
        }
        
        TouchController.i.touchJoystickEnabled = true;
    }
}
