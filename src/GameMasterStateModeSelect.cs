/*
 * Drives character and level selection before a run. Entering loads data, resets the game and
 * builds a fresh menu that restores the last chosen indices; menuIndex tracks which list is
 * active, with 0 for characters and 1 for levels. Fire or Start confirms an available item or
 * tries to buy a locked one. Confirming a level instantiates both chosen prefabs under the parent
 * and moves to initialization. Cancel steps back from levels to characters, or from characters to
 * the main menu.
 */
using UnityEngine;

[System.Serializable]
public class GameMasterStateModeSelect : FSMState {
	[System.NonSerialized]	public GameMaster	Parent;
	public GameObject	modeSelectMenu;

	/// <summary>
	/// These indices outlive each menu instance, so reopening mode select restores the previous
	/// picks.
	/// </summary>
	int					characterListIndex	=	0;
	int					levelListIndex		=	0;
	int 				menuIndex			=	0;

	
	GameObject			modeSelectMenu_i;
	ModeSelectMenu		modeSelectMenu_s;

	float		timer;
	
	ListItem	currentListItem;

	public override void OnEnter(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Entering", this.ToString()));

		Parent.LoadData();
		Parent.ResetGame();

		timer	=	0;

		// A new menu is created on every entry and destroyed in OnExit, so nothing from a prior
		// visit carries over except the stored indices.
		modeSelectMenu_i				=	Instantiate(modeSelectMenu)	as GameObject;
		modeSelectMenu_s				=	modeSelectMenu_i.GetComponent<ModeSelectMenu>();

		//Turn on character select menu
		modeSelectMenu_s.characterSelectMenu.On();
		modeSelectMenu_s.levelSelectMenu.Off();

		modeSelectMenu_s.characterList.selectedIndex	=	characterListIndex;
		modeSelectMenu_s.characterList.UpdateSprite();

		modeSelectMenu_s.levelList.selectedIndex		=	levelListIndex;
		modeSelectMenu_s.levelList.UpdateSprite();

		menuIndex	=	0;

		HUDManager.i.newsOverlay.SetActive(false);
	}

	public override void OnUpdate(){
		timer	+=	Time.deltaTime;

		if (Input.GetKeyDown("m") && Parent.debug == true){
			Parent.AddCoin(500);
		}

		if (cInput.GetKeyDown("Fire") || cInput.GetKeyDown("Start")){
			
			switch(menuIndex){
				//Character select menu
				case (0):
					if (modeSelectMenu_s.characterList.IsCurrentAvailable()){


						// Only a confirmed, available character updates the remembered index;
						// browsing the list alone does not.
						characterListIndex	=	modeSelectMenu_s.characterList.selectedIndex;

						menuIndex	=	1;

						modeSelectMenu_s.characterList.UpdateSprite();


						//Turn on level select menu
						modeSelectMenu_s.characterSelectMenu.Off();
						modeSelectMenu_s.levelSelectMenu.On();

						modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Select3);

					} else {
						currentListItem	=	modeSelectMenu_s.characterList.GetCurrentItem();

						// A locked item is bought only if the price manager allows it and the cost
						// fits within the coins. When coins are short, the cost display plays and
						// a hit sound marks the failure; a non-purchasable item just gets the hit
						// sound.
						if (PriceManager.i.Purchaseable(currentListItem.unlockable_id)){
							int		cost	=	PriceManager.i.GetCost(currentListItem.unlockable_id);
							
							// Example: with 300 coins, an item costing 300 is bought but one
							// costing 301 is not.
							if (cost <= GameMaster.i.numCoins){
								PriceManager.i.Purchase(currentListItem.unlockable_id);
								
								modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Action1);
								
								modeSelectMenu_s.characterList.UpdateSprite();
								
							} else {
								modeSelectMenu_s.characterList.itemCostDisplay.SendMessage("Play");
								modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Hit1);
							}
						} else {
							modeSelectMenu_s.characterList.UpdateSprite();
							modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Hit1);	
						}
					}
					break;
				//Level select menu
				case (1):
					if (modeSelectMenu_s.levelList.IsCurrentAvailable()){
						
						

						levelListIndex	=	modeSelectMenu_s.levelList.selectedIndex;

						//Spawn new mode here
						currentListItem	=	modeSelectMenu_s.characterList.GetCurrentItem();
						// Prefabs are optional; an item with no prefab simply spawns nothing.
						if (currentListItem.prefab != null){
							Instantiate(currentListItem.prefab).transform.parent = Parent.transform;
						}

						currentListItem	=	modeSelectMenu_s.levelList.GetCurrentItem();
						if (currentListItem.prefab != null){
							Instantiate(currentListItem.prefab).transform.parent = Parent.transform;
						}

						modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Select3);

						// Leaving this state runs OnExit, which destroys the menu instance.
						Parent.GoToState(Parent.S_GameMasterInitialize);
					} else {
						currentListItem	=	modeSelectMenu_s.levelList.GetCurrentItem();
						
						if (PriceManager.i.Purchaseable(currentListItem.unlockable_id)){
							int		cost	=	PriceManager.i.GetCost(currentListItem.unlockable_id);
							
							if (cost <= GameMaster.i.numCoins){
								PriceManager.i.Purchase(currentListItem.unlockable_id);

								modeSelectMenu_s.levelList.UpdateSprite();
								
								modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Action1);
								
							} else {
								modeSelectMenu_s.levelList.itemCostDisplay.SendMessage("Play");
								modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Hit1);
							}
						} else {
							modeSelectMenu_s.levelList.UpdateSprite();
							modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Hit1);	
						}
					}
					break;
				default:
					break;
			}
		}

		if (cInput.GetKeyDown("Cancel")){
			// Cancel on the character menu leaves mode select entirely, while on the level menu it
			// only switches back and keeps the remembered level index.
			switch(menuIndex){
				//Character select menu
				case (0):
					Parent.GoToState(Parent.S_GameMasterMainMenu);
					break;
					//Level select menu
				case (1):
					modeSelectMenu_s.characterSelectMenu.On();
					modeSelectMenu_s.levelSelectMenu.Off();

					modeSelectMenu_s.levelList.UpdateSprite();

					menuIndex	=	0;
					
					modeSelectMenu_s.effectsManager.PlayEvent(EffectsManager.FXEvent.Select3);
					break;
				default:
					break;
			}
		}
	}
	public override void OnExit(){
		if (Parent.debug) Debug.Log(string.Format("{0}: Exiting", this.ToString()));

		Destroy(modeSelectMenu_i);
	}
}
