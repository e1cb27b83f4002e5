/*
 * Sets up a round and waits for its first kill. Entry readies enemies, scene references, touch
 * tutorials, the counters and an optional store. Each frame advances the pre-game timer and hands
 * control to the player after one second. Reason then leaves for the active game, the main menu or
 * post-game.
 */
using UnityEngine;
using System;
using AK.Wwise;
using TMPro;

[Serializable]
public class GameMasterStatePreGame : FSMState
{
    [NonSerialized]
    public GameMaster Parent;                      

    private float timer;


    public GameMasterStatePreGame() {}

    public override void OnEnter()
    {
        if (Parent.debug)
        {
            Debug.Log (string.Format ("{0}: Entering", this));
        }

        //Initialize Enemies
        EnemyManager.i.Initialize();

        //Get Game Objects
        Parent.GetGameObjects();

        TouchController.i.touchJoystickEnabled = true;
        TouchController.i.joystickTutorial = true;
        TouchController.i.buttonTutorial = true;

        // The store appears only when a player exists and at least 40 coins are held; with 39
        // coins no store spawns.
        if (Parent.player && Parent.numCoins >= 40)
        {
            PowerupManager.i.SpawnStoreNearPosition(Parent.player.transform.position);
        }

        timer = 0;
        Parent.preGameTimer = timer;
        Parent.gameTimer = 0;

        Parent.coinsSpent = 0;
        Parent.coinsCollected = 0;

        HUDManager.i.newsOverlay.SetActive(true);

        //Reset Performance Tracker Counters
        CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.ResetAverage();
        CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.ResetMinMax();

      
    }

    public override void OnUpdate()
    {
        if (Input.GetKeyDown("m") && Parent.debug)
        {
            Parent.AddCoin(500);
        }
        
        // Copied into Parent.preGameTimer every frame, so other code sees the same elapsed time
        // that was zeroed on entry.
        timer += Time.deltaTime;
        Parent.preGameTimer = timer;

        // Control is handed over on the first frame past one second of pre-game time.
        if (timer > 1.0f && !Parent.player.controllable)
        {
            Parent.player.controllable = true;
        }
    }

    public override void Reason()
    {
        // The first kill starts the active game, and a player that no longer exists sends the
        // round to post-game.
        if (Parent.numberOfKills > 0)
        {
            Parent.GoToState(Parent.S_GameMasterActive);
        }

        if (cInput.GetKeyDown("Cancel"))
        {
            Parent.PushState(Parent.S_GameMasterMainMenu);
        }

        if (!Parent.player)
        {
            Parent.GoToState(Parent.S_GameMasterPostGame);
        }
    }

    public override void OnExit()
    {
        if (Parent.debug)
        {
            Debug.Log (string.Format ("{0}: Exiting", this));
        }
    }
}
