/*
 * Prepares a run. Entering shows a load screen, spawns a player if none is tagged, and gathers
 * game objects. Each frame it waits until the player is known, hands its transform to the main
 * camera and moves to pre-game.
 */
using UnityEngine;

[System.Serializable]
public class GameMasterStateInitialize : FSMState {

	[System.NonSerialized]	public GameMaster	Parent;

	public GameObject	loadScreen;
	public GameObject[]	spawnOnExit;

	GameObject			menu_i;
	
	public override void OnEnter(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Entering", this.ToString()));

		//Instantiate load screen
		if (!menu_i){
			menu_i	=	Instantiate(loadScreen) as GameObject;
		}

		//Spawn player
		if(GameObject.FindWithTag("Player") == null){
			EnemyManager.i.SpawnPlayer();
		}
		
		Parent.GetGameObjects();
	}
	public override void OnUpdate(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Updating", this.ToString()));
		
		if (Parent.player){
			//Give camera player's transform
			Camera.main.gameObject.SendMessage("SetTarget", Parent.player.transform);
			Parent.GoToState(Parent.S_GameMasterPreGame);
		}
	}
	public override void OnExit(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Exiting", this.ToString()));

		HUDManager.i.newsOverlay.SetActive(true);
		foreach (GameObject go in spawnOnExit) {
			GameObject go_c	=	Instantiate(go) as GameObject;
			go_c.transform.parent	=	Parent.transform;
		}
		//Destroy load screen
		if (menu_i){
			// Destruction is delayed by three times the last frame's duration, so the load screen
			// lingers briefly after the exit objects are spawned.
			Destroy(menu_i, Time.deltaTime*3.0f);
			menu_i	=	null;
		}
	}
}
