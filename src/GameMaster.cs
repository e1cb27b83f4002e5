/*
 * Runs the game's top-level flow as a single GameMaster component, a state machine built on
 * FSMSystem. Awake registers every menu and gameplay state, and Start schedules two repeating
 * jobs: one finds the player and news scroller objects, the other applies the chosen time scale.
 * Menu actions arrive as Task values through RunTask, which either changes state or flips an
 * option, and then always persists data. Options, coin totals and game counts are stored in
 * PlayerPrefs, and static events tell listeners when coins change or an item is unlocked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All thirteen state fields must be assigned in the Inspector, because Awake passes each one to
/// AddState and sets its Parent without checking for null.
/// </summary>
public class GameMaster : FSMSystem {

    // Singleton reference
    public static GameMaster i;

    [Header("Debug")]
    public bool debug;
    /// <summary>
    /// Read once in Awake. When set, it wipes every PlayerPrefs key, including unlock flags, and
    /// then switches itself back off.
    /// </summary>
    public bool clearData;

    [Header("Prefabs")]
    public Transform[] enemies;
    public Transform shooter;
    public Transform civilian;
    public Transform gameCam;

    public PlayerBlock player;
    public PlayerBlock[] players;

    /// <summary>
    /// Pushed into Time.timeScale every 0.2 seconds by SetTimeScale, so changes made from other
    /// code take effect within that interval.
    /// </summary>
    public float timeScale;
    float startTime;

    [Header("Data")]
    public int numCoins;
    public int numberOfKills;
    public int numberOfShotsFired;
    public int startedGames;
    public int completedGames;

    public NewsTextScroll textScroll;

    public bool isPaused;
    public bool gameInProgress;
    public float preGameTimer;
    public float gameTimer;
    /// <summary>
    /// Analytics totals that ResetGame does not clear and SaveData does not write, so they build up
    /// across games only for the current session.
    /// </summary>
    public int coinsSpent;
    public int coinsCollected;

    [HideInInspector]
    public AdManager adManager;
    [HideInInspector]
    public AudioManager audioManager;

    [Header("States")]
    public GameMasterStatePreInitialize S_GameMasterPreInitialize;
    public GameMasterStateSplash S_GameMasterSplash;
    public GameMasterStateMainMenu S_GameMasterMainMenu;
    public GameMasterStateSubMenu S_GameMasterSubMenu;
    public GameMasterStateModeSelect S_GameMasterModeSelect;
    public GameMasterStateInitialize S_GameMasterInitialize;
    public GameMasterStatePreGame S_GameMasterPreGame;
    public GameMasterStateActive S_GameMasterActive;
    public GameMasterStatePostGame S_GameMasterPostGame;
    public GameMasterStateScoreMenu S_GameMasterScoreMenu;
    public GameMasterStateEditRecording S_GameMasterEditRecording;
    public GameMasterStateShowAd S_GameMasterShowAd;
    public GameMasterStatePaused S_GameMasterPaused;

    /// <summary>
    /// Captured in Awake before any scaling, so SetTimeScale always multiplies the original physics
    /// step rather than an already scaled one.
    /// </summary>
    float initialFixedDeltaTime;

    public string version = "Alpha v 0.2.70";

    [Header("Options")]
    public bool sfx = true;
    public bool music = true;
    public bool screenEffects = true;
    public bool twitterSharing = true;
    public bool locationSharing = true;
    public bool hashtagAppropriation = true;
    public bool diversity = true;
    public bool violence = true;

    // Public enumerators
    public enum Task {
        Reset,
        MainMenu,
        SettingsMenu,
        CreditsScreen,
        StartGame,
        ResetGame,
        ShowAd,
        Pause,
        Resume,
        Quit,
        ToggleSFX,
        ToggleMusic,
        ToggleScreenEffects,
        ToggleTweeting,
        ToggleLocationSharing,
        SaveData,
        ToggleHashtagAppropriation,
        ToggleDiversity,
        ToggleViolence,
        ControlsScreen,
        ResetControls
    };

    /// <summary>
    /// Each value maps to one option flag in GetSetting.
    /// </summary>
    public enum Setting {
        SFX,
        Music,
        ScreenEffects,
        Tweeting,
        LocationSharing,
        HashtagAppropriation,
        Diversity,
        Violence
    };

    // Public delegates & events
    public delegate void AddCoinAction();
    /// <summary>
    /// Raised after numCoins has changed and before it is saved, so handlers read the new total.
    /// </summary>
    public static event AddCoinAction OnAddCoin;

    public delegate void UnlockItemAction();
    /// <summary>
    /// Raised after the unlock flag is written, so a handler calling IsUnlocked sees the new value.
    /// </summary>
    public static event UnlockItemAction OnUnlockItem;

    // Methods
    void Awake(){
        // Singleton assignment
        if (i == null) {
            i = this;
        } else {
            // Destroy(this) removes only this component and leaves the GameObject in place.
            Destroy (this);
        }

        // Set initial timeScale values
        initialFixedDeltaTime = Time.fixedDeltaTime;

        // Assign local references
        adManager = gameObject.GetComponent<AdManager>();
		audioManager = gameObject.GetComponent<AudioManager> ();

        // Debug
        if (clearData) {
            clearData = false;
            PlayerPrefs.DeleteAll ();
            Debug.LogWarning ("Data cleared at GameMaster's request");
        }

        // State preperation
        AddState (S_GameMasterPreInitialize);
        S_GameMasterPreInitialize.Parent = this;
        AddState (S_GameMasterSplash);
        S_GameMasterSplash.Parent = this;
        AddState (S_GameMasterMainMenu);
        S_GameMasterMainMenu.Parent = this;
        AddState (S_GameMasterSubMenu);
        S_GameMasterSubMenu.Parent = this;
        AddState (S_GameMasterModeSelect);
        S_GameMasterModeSelect.Parent = this;
        AddState (S_GameMasterInitialize);
        S_GameMasterInitialize.Parent = this;
        AddState (S_GameMasterPreGame);
        S_GameMasterPreGame.Parent = this;
        AddState (S_GameMasterActive);
        S_GameMasterActive.Parent = this;
        AddState (S_GameMasterPostGame);
        S_GameMasterPostGame.Parent = this;
        AddState (S_GameMasterScoreMenu);
        S_GameMasterScoreMenu.Parent = this;
        AddState (S_GameMasterEditRecording);
        S_GameMasterEditRecording.Parent = this;
        AddState (S_GameMasterShowAd);
        S_GameMasterShowAd.Parent = this;
        AddState (S_GameMasterPaused);
        S_GameMasterPaused.Parent = this;
    }

	void Start(){
        // Start methods that need to be called repeatedly
        InvokeRepeating ("GetGameObjects", 1f, 0.5f);
        InvokeRepeating("SetTimeScale", 0.2f, 0.2F);
	}

    public void ResetGame() {
        // Destroy any objects that were not destroyed by the previous state
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }

        // Set the game start time
        startTime = Time.time;

        // If an EnemyManager exists, reset it
        if (EnemyManager.i) {
            EnemyManager.i.Reset();
        }

        // Clear out any references to player objects that may still exist
        player = null;
        // With player cleared, the next GetGameObjects tick searches for freshly spawned players.
        players = new PlayerBlock[0];

        // Reset all stats
        numberOfKills = 0;
        numberOfShotsFired = 0;

        // Reset the NewsTextScroll, if one exists in the scene
        if (textScroll) {
            textScroll.Reset();
        }

        // Signal the game camera that the game has been reset
        Camera.main.gameObject.SendMessage ("Reset");
    }

	public void GetGameObjects () {
		// Searches only while player is null, and a destroyed PlayerBlock also compares equal to
		// null here. For example, two objects tagged Player give a players array of length 2, and
		// player becomes whichever object the search returned first.
		if (player == null) {
			GameObject[] playerObjects = GameObject.FindGameObjectsWithTag ("Player");
			players = new PlayerBlock[playerObjects.Length];
			if (playerObjects.Length != 0) {
					for (int i=0; i<playerObjects.Length; i++){
						// A tagged object without a PlayerBlock leaves a null entry in players.
						players[i] = playerObjects[i].GetComponent<PlayerBlock>();
				}
				player = players[0];
			}
		}

        // The scroller is looked up on the object tagged GameMode, and the search is retried each
        // tick until one is found.
        if (textScroll == null) {
            GameObject gameModeObject = GameObject.FindWithTag("GameMode");
            if (gameModeObject != null) {
                textScroll = gameModeObject.GetComponent<NewsTextScroll>();
            }
        }
	}

    public void Pause () {
        // Pause the game (technically more of a signal that will be picked up by the
        // players, the game camera, and AttackAndPresets)
        isPaused = true;
    }

    public void Resume () {
        isPaused = false;
    }

    /// <summary>
    /// If Pause is called while this wait is running, the coroutine still clears isPaused when the
    /// delay ends.
    /// </summary>
    public void Resume (float delay) {
        StartCoroutine(DelayedResume(delay));
    }

    IEnumerator DelayedResume (float delay) {
        yield return new WaitForSeconds(delay);
        isPaused = false;
    }

    public void AddKill (Transform killed)
    {
        // Count the kill unless the object killed was a player
        if (killed.tag != "Player") numberOfKills++;
        
        // Reduce the total number of enemies if the object killed was an enemy
        if (killed.tag == "Enemy" && EnemyManager.i) {
            EnemyManager.i.KillEnemy();
        }
    }

    /// <summary>
    /// The three sub-menu tasks reach the same state and differ only in the index passed to it: 0
    /// for settings, 1 for credits, 2 for controls. Every task falls through to SaveData at the
    /// end, so Task.SaveData saves twice.
    /// </summary>
    public void RunTask(Task task) {
        switch (task) {
            case Task.Reset: GoToState(S_GameMasterSplash);
                break;

            case Task.MainMenu: GoToState(S_GameMasterMainMenu);
                break;

            case Task.SettingsMenu: GoToState(S_GameMasterSubMenu, 0);
                break;

            case Task.ControlsScreen:GoToState(S_GameMasterSubMenu, 2);
                break;

            case Task.CreditsScreen: GoToState(S_GameMasterSubMenu, 1);
                break;

            case Task.StartGame:

                // Is a game already in progress? Return to it.
                if (gameInProgress) {
                    PopState();
                }

                // If not, present the mode select state.
                else
                {
                    GoToState(S_GameMasterModeSelect);
                }
                break;

            case Task.ResetGame: GoToState(S_GameMasterInitialize);
                break;

            case Task.ShowAd: adManager.ShowAd();
                break;

            case Task.Pause: Pause();
                break;

            case Task.Resume: Resume();
                break;

            case Task.Quit: Application.Quit();
                break;

            // Each toggle simply inverts its flag. The result is persisted by the SaveData call
            // after the switch.
            case Task.ToggleSFX: if (sfx) { sfx = false; } else { sfx = true; }
                break;

            case Task.ToggleMusic: if (music) { music = false; } else { music = true; }
                break;

            case Task.ToggleScreenEffects: if (screenEffects) { screenEffects = false; } else { screenEffects = true; }
                break;

            case Task.ToggleTweeting: if (twitterSharing) { twitterSharing = false; } else { twitterSharing = true; }
                break;

            case Task.ToggleLocationSharing: if (locationSharing) { locationSharing = false; } else { locationSharing = true; }
                break;

            case Task.ToggleHashtagAppropriation: if (hashtagAppropriation) { hashtagAppropriation = false; } else { hashtagAppropriation = true; }
                break;

            case Task.ToggleDiversity: if (diversity) { diversity = false; } else { diversity = true; }
                break;

            case Task.ToggleViolence: if (violence) { violence = false; } else { violence = true; }
                break;

            case Task.SaveData: SaveData();
                break;

            // Resets cInput bindings. The persisted options are not affected.
            case Task.ResetControls: cInput.ResetInputs();
                break;
        }

        // Save all data
        SaveData();
    }

    // Adjust the number of coins the player has
    public void AddCoin (int amount) {
        // Logging is gated on the debug flag.
        if (debug) Debug.Log ("Adding coins!");

        // Math for tracking collected vs. spent coins for analytics information
        if (amount >= 0) {
            coinsCollected += amount;
        } else{
            coinsSpent -= amount;
        }
       
        // Add the correct number of coins
        numCoins += amount;
       
        if (OnAddCoin != null) OnAddCoin();
        // Only the coin total is written here, so a coin change survives even if SaveData never
        // runs.
        PlayerPrefs.SetInt("numCoins", numCoins);
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Writes the eight option flags and the three persistent counters. Kills, shots and the coin
    /// analytics totals are not stored.
    /// </summary>
    public void SaveData () {
        PlayerPrefsX.SetBool ("sfx", sfx);
        PlayerPrefsX.SetBool ("music", music);
        PlayerPrefsX.SetBool ("screenEffects", screenEffects);
        PlayerPrefsX.SetBool ("twitterSharing", twitterSharing);
        PlayerPrefsX.SetBool ("locationSharing", locationSharing);
        PlayerPrefsX.SetBool ("hashtagAppropriation", hashtagAppropriation);
        PlayerPrefsX.SetBool ("diversity", diversity);
        PlayerPrefsX.SetBool ("violence", violence);
        PlayerPrefs.SetInt ("numCoins", numCoins);
        PlayerPrefs.SetInt ("startedGames", startedGames);
        PlayerPrefs.SetInt ("completedGames", completedGames);
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Options missing from storage default to true, and missing counters default to 0, so a first
    /// run starts with everything enabled and no coins.
    /// </summary>
    public void LoadData () {
        sfx = PlayerPrefsX.GetBool ("sfx", true);
        music = PlayerPrefsX.GetBool ("music", true);
        screenEffects = PlayerPrefsX.GetBool ("screenEffects", true);
        twitterSharing = PlayerPrefsX.GetBool ("twitterSharing", true);
        locationSharing = PlayerPrefsX.GetBool ("locationSharing", true);
        hashtagAppropriation = PlayerPrefsX.GetBool ("hashtagAppropriation", true);
        diversity = PlayerPrefsX.GetBool ("diversity", true);
        violence = PlayerPrefsX.GetBool ("violence", true);

        if (PlayerPrefs.HasKey ("numCoins")) {
            numCoins = PlayerPrefs.GetInt ("numCoins");
        } else {
            numCoins = 0;
        }

        if (PlayerPrefs.HasKey ("startedGames")) {
            startedGames = PlayerPrefs.GetInt ("startedGames");
        } else {
            startedGames = 0;
        }

        if (PlayerPrefs.HasKey ("completedGames")) {
            completedGames = PlayerPrefs.GetInt ("completedGames");
        } else {
            completedGames = 0;
        }
    }

    /// <summary>
    /// Unlock flags live in the same store as the options, keyed by the id string as given.
    /// </summary>
    public bool IsUnlocked (string unlockable_id) {
        return PlayerPrefsX.GetBool (unlockable_id);
    }

    public void SetUnlockState(string unlockable_id, bool val) {
        PlayerPrefsX.SetBool(unlockable_id, val);
        if (OnUnlockItem != null) OnUnlockItem();
    }

    public bool GetSetting(Setting setting) {
        // Any Setting value not matched below returns false.
        bool _return = false;

        switch (setting) {
        case Setting.SFX:
            _return = sfx;
            break;

        case Setting.Music:
            _return = music;
            break;

        case Setting.ScreenEffects:
            _return = screenEffects;
            break;

        case Setting.Tweeting:
            _return = twitterSharing;
            break;

        case Setting.LocationSharing:
            _return = locationSharing;
            break;

        case Setting.HashtagAppropriation:
            _return = hashtagAppropriation;
            break;

        case Setting.Diversity:
            _return = diversity;
            break;

        case Setting.Violence:
            _return = violence;
            break;

        }
        return _return;
    }

    void SetTimeScale () {
        Time.timeScale = timeScale;
        // Scales the physics step together with game speed. For example, a base step of 0.02 and a
        // timeScale of 0.5 give 0.01, keeping the same number of physics updates per game second.
        Time.fixedDeltaTime = initialFixedDeltaTime * timeScale;
    }
} //GameMaster
