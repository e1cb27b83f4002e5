/*
 * Runs the in-game phase. Entering starts enemy spawning, marks the game in progress, counts and
 * saves the started game, starts music track 0 and resets the game timer. Each frame adds to the
 * game time, and exiting stops spawning.
 */
using UnityEngine;

[System.Serializable]
public class GameMasterStateActive : FSMState {
	[System.NonSerialized]	public GameMaster	Parent;
	

	float	spawnCheckTimer				=	0.0f;

	public override void OnEnter(){
		if (GameMaster.i.debug) Debug.Log(string.Format("{0}: Entering", this.ToString()));
		
		EnemyManager.i.StartSpawning();
		
		Parent.gameInProgress = true;
		Parent.startedGames++;
		// Save writes the incremented count to disk immediately rather than waiting for the
		// application to quit.
		PlayerPrefs.SetInt("startedGames", Parent.startedGames);
		PlayerPrefs.Save();
		
		if(Parent.audioManager){
			Parent.audioManager.PlayMusic(0);
		}
		

		GameMaster.i.textScroll.SendHeadline("Innocent block murdered! Join us live on the scene!", 6f);	
		Parent.gameTimer = 0;
	}
	public override void OnUpdate(){
		if (Parent.player == null) {
			Parent.GoToState(Parent.S_GameMasterPostGame);
		}



		if(Input.GetKeyDown("m") && Parent.debug == true){
			Parent.AddCoin(500);
		}

		if (cInput.GetKeyDown("Cancel")){
			Parent.PushState(Parent.S_GameMasterMainMenu);
		}

		
		Parent.gameTimer += Time.deltaTime;
		
	}
	public override void OnExit(){
		if (GameMaster.i.debug) Debug.Log(string.Format("{0}: Exiting", this.ToString()));
		EnemyManager.i.StopSpawning();
		Parent.gameInProgress = false;
	}
}
