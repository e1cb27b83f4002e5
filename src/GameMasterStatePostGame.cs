/*
 * Ends a run. Entering counts and saves the completed game, posts result headlines, stops the
 * music, sends an analytics event, builds a score record, saves it locally and sends it to the
 * server, then saves game data. Each frame it waits for a deliberate press before moving to the
 * score menu, and exiting destroys the tagged game mode object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class GameMasterStatePostGame : FSMState {
	[System.NonSerialized]	public GameMaster	Parent;


	float	timer;
	// Set once no input is held, so a button held over from the game is not taken as a press.
	bool	released;
	
	public override void OnEnter(){

		if (GameMaster.i.debug) Debug.Log(string.Format("{0}: Entering", this.ToString()));

		Parent.completedGames++;
		PlayerPrefs.SetInt("completedGames", Parent.completedGames);
		PlayerPrefs.Save();


		
		// A run with zero kills gets a single headline; any kills add a second headline with the
		// tally.
		if(Parent.numberOfKills > 0){
			GameMaster.i.textScroll.SendHeadline("Shooter derezzed! Finally an end to the madness.", 5f);	
			GameMaster.i.textScroll.SendHeadline(GameMaster.i.numberOfKills.ToString() + " derezzed in final gruesome tally.", 5f, true);
		} else {
			GameMaster.i.textScroll.SendHeadline("Senseless killing caught on tape!", 5f);	
		}

		if(Parent.audioManager){
			Parent.audioManager.StopMusic();	
		}


		UnityEngine.Analytics.AnalyticsResult analyticsResult =
		UnityEngine.Analytics.Analytics.CustomEvent(
			"gameOver",
			new Dictionary<string, object>
			{
				{ "kills", 		Parent.numberOfKills },
				{ "level", 		EnemyManager.i.enemyLevel },
				{ "shotsFired", Parent.numberOfShotsFired }
			});
		
		
		
		
		
		// The score is compiled here rather than in OnExit because CompileScoreData reads the game
		// mode object's name, and OnExit destroys that object.
		Score scoreData =	CompileScoreData();
		
		DataManager.i.SaveScore(scoreData);
		DataManager.i.SendScoreToServer(scoreData);
		
		timer	=	0;
		released	=	false;

		TouchController.i.touchJoystickEnabled	=	false;

		Parent.SaveData();

		HUDManager.i.newsOverlay.SetActive(true);
	}

	public override void OnUpdate(){
		if (Parent.isPaused){
			Parent.PushState(Parent.S_GameMasterPaused);
		}

		// Input is ignored for the first two seconds, and until it has been let go, so a held button
		// does not skip the results.
		if (timer > 2.0f && released){
			// A touch tap of 0.4 or more counts as a press, the same threshold used to decide
			// release below.
			if (cInput.GetKey("Start") || cInput.GetKey("Fire") || TouchController.i.tap >= 0.4f){
				Parent.GoToState(Parent.S_GameMasterScoreMenu);
			}
		}
		// Example: holding Fire at the moment of death keeps released false, so even after two
		// seconds nothing happens until Fire is let go and pressed again.
		if (!cInput.GetKey("Start") && !cInput.GetKey("Fire") && TouchController.i.tap < 0.4f){
			released	=	true;
		}
		timer += Time.deltaTime;
	}

	public override void OnExit(){
		if (GameMaster.i.debug) Debug.Log(string.Format("{0}: Exiting", this.ToString()));
		
		TouchController.i.touchJoystickEnabled	=	true;

		//Find game mode and destroy it
		GameObject	gameMode	=	GameObject.FindWithTag("GameMode");
		if (gameMode){
			Destroy(gameMode);
		}

		HUDManager.i.newsOverlay.SetActive(false);
	}

	public Score CompileScoreData(){
		//extra score data
		Score	scoreData		=	new Score();
		scoreData.startedGames	=	Parent.startedGames;
		scoreData.completedGames=	Parent.completedGames;
		// The score is the kill count.
		scoreData.score			=	Parent.numberOfKills;
		scoreData.date			=	DateTime.UtcNow;
		scoreData.gameTime		=	Parent.gameTimer;
		scoreData.preGameTime	=	Parent.preGameTimer;
		scoreData.wavesComplete	=	EnemyManager.i.enemyLevel;
		scoreData.shotsFired	=	Parent.numberOfShotsFired;
		scoreData.coinsSpent=	Parent.coinsSpent;
		scoreData.coinsCollected=	Parent.coinsCollected;
		scoreData.numCoins	=	Parent.numCoins;

		
		GameObject gameModeObject	=	GameObject.FindWithTag("GameMode");
		
		// Without a game mode object the mode is recorded as an empty string rather than null.
		if (gameModeObject){
			scoreData.gameMode		=	gameModeObject.name;
		} else {
			scoreData.gameMode		=	string.Empty;
		}
		
		return scoreData;
	}
}
