/*
 * End-to-end tests of the game, each one driving a fresh Play host through real frames instead of
 * calling game code in isolation. A test optionally seeds saved preferences and boots to the main
 * menu. It then sends scripted input ("tap", "press", "hold", "click", "wait") and waits in game
 * seconds. It checks the state name, live objects found by name or tag, the preferences and scores
 * files, the log, the news ticker and, for the score upload, the list of scores the HTTP server
 * received. Each Play is disposed by its using block, so no test leans on another's scene.
 */
using System.IO;
using System.Linq;
using System.Net;
using TMPro;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Play;

// One test for each part of the game, played through the host's scene.
public class GameTests
{
    /// <summary>
    /// Headlines the ticker may show before the first kill; the first is the fixed opening line,
    /// and the news test only checks that a later ticker text is one of these.
    /// </summary>
    static readonly string[] StartTexts = { "Live: a quiet day on the grid", "Blocks gather downtown for the festival", "Weather: square skies all week",
        "Markets flat as ever", "Local block wins baking contest", "Traffic: all lanes rolling",
        "Join the discussion! #BlockLivesMatter!", "Tweet your thoughts to #BlockLivesMatter!" };

    /// <summary>
    /// Boot order: the saved preferences are applied between PreInitialize and Splash, which is why
    /// the coin count reads 0 first and 7 after the splash starts.
    /// </summary>
    [Fact]
    public void Boot_LoadsSavedData_ShowsSplashes_ThenMainMenu()
    {
        // Preferences are seeded as type|key|value lines; other tests expect the saved file to
        // hold the same entries tab-separated.
        using (Play p = new Play(prefs: "int|numCoins|7\nint|music|0\n"))
        {
            p.Wait(0.2f);
            Assert.Equal("PreInitialize", p.State);
            Assert.NotNull(One("BootScreen(Clone)"));
            Assert.Equal(0, GM.numCoins);
            Assert.True(p.Until(() => p.State == "Splash", 1f));
            p.Wait(0.05f);
            Assert.Equal(7, GM.numCoins);
            Assert.False(GM.music);
            Assert.NotNull(One("Splash1(Clone)"));
            p.Run("press Return");                      // too early: a screen shows at least screenTime
            Assert.NotNull(One("Splash1(Clone)"));
            // Past the minimum time the same key now advances, so 1.1 s is taken as longer than
            // the first screen's minimum.
            p.Wait(1.1f);
            p.Run("press Return");
            Assert.Null(One("Splash1(Clone)"));
            Assert.NotNull(One("Splash2(Clone)"));
            // Together with the 0.6 s limit below, this bounds the automatic exit of the second
            // screen to between 2.6 and 3.2 seconds.
            p.Wait(2.6f);                               // no input: the screen leaves after autoExitTime
            Assert.Equal("Splash", p.State);
            Assert.True(p.Until(() => p.State == "MainMenu", 0.6f));
            Assert.Null(One("Splash2(Clone)"));
            Assert.Null(One("BootScreen(Clone)"));
            Assert.NotNull(One("MainMenu(Clone)"));
        }
    }

    /// <summary>
    /// Opens each menu screen and returns from it, then checks that ShowAd does nothing, StartGame
    /// and Reset, and finally Quit.
    /// </summary>
    [Fact]
    public void MainMenuTasks_OpenScreensAndComeBack_StartReplayQuit()
    {
        using (Play p = new Play())
        {
            p.Boot();
            // Each task button is paired with the name of the screen it must instantiate; the
            // sub-screen replaces the main menu and pauses the game until MainMenu is tapped.
            foreach (var (task, screen) in new[] { ("SettingsMenu", "Settings"), ("CreditsScreen", "Credits"), ("ControlsScreen", "Controls") })
            {
                p.Run("tap " + task);
                Assert.Equal("SubMenu", p.State);
                Assert.NotNull(One(screen + "(Clone)"));
                Assert.Null(One("MainMenu(Clone)"));
                Assert.True(GM.isPaused);
                p.Run("tap MainMenu");
                Assert.Equal("MainMenu", p.State);
                Assert.Null(One(screen + "(Clone)"));
                Assert.NotNull(One("MainMenu(Clone)"));
            }
            p.Run("tap ShowAd");                        // no ad due yet: the menu stays
            Assert.Equal("MainMenu", p.State);
            Assert.Null(One("AdScreen(Clone)"));
            p.Run("tap StartGame");
            Assert.Equal("ModeSelect", p.State);
            Assert.NotNull(One("ModeSelect(Clone)"));
            // Escape first, so that Reset is tapped on a screen that offers it; Reset goes back
            // through the splash screens, and 6.5 s is enough for them to end with no input.
            p.Run("press Escape", "tap Reset");
            Assert.Equal("Splash", p.State);
            p.Wait(6.5f);
            Assert.Equal("MainMenu", p.State);
            // Run is expected to return false once the game has asked to quit; the test then
            // checks the flag that request sets.
            Assert.False(p.Run("tap Quit"));
            Assert.True(FrameLoop.QuitRequested);
        }
    }

    /// <summary>
    /// Each of the eight toggles turns its setting off and writes it to the preferences file at
    /// once, and a rebuilt game must read them back as off.
    /// </summary>
    [Fact]
    public void Settings_EightTogglesFlip_AreSavedAtOnce_AndLoadedByTheNextRun()
    {
        // Both arrays must stay in the order of GameMaster.Setting, because the loop casts the
        // index n straight to that enum: index 0 is sfx, 7 is violence.
        string[] toggles = { "ToggleSFX", "ToggleMusic", "ToggleScreenEffects", "ToggleTweeting", "ToggleLocationSharing",
            "ToggleHashtagAppropriation", "ToggleDiversity", "ToggleViolence" };
        string[] keys = { "sfx", "music", "screenEffects", "twitterSharing", "locationSharing", "hashtagAppropriation", "diversity", "violence" };
        using (Play p = new Play())
        {
            p.Boot();
            p.Run("tap SettingsMenu");
            for (int n = 0; n < 8; n++)
            {
                p.Run("tap " + toggles[n]);
                Assert.False(GM.GetSetting((GameMaster.Setting)n));
                Assert.Contains("int\t" + keys[n] + "\t0", File.ReadAllText(p.Prefs));
            }
            // Violence is switched on and off again so that the file ends with every setting off
            // before the rebuild.
            p.Run("tap ToggleViolence");
            Assert.True(GM.violence);
            p.Run("tap ToggleViolence");
            // Build and Boot start a new run on the same preferences file, which is how loading is
            // tested.
            p.Build();
            p.Boot();
            for (int n = 0; n < 8; n++) Assert.False(GM.GetSetting((GameMaster.Setting)n));
        }
    }

    /// <summary>
    /// Covers the default axes, rebinding an action, restoring defaults, calibration and clearing
    /// all bindings.
    /// </summary>
    [Fact]
    public void Controls_BindingsThroughCInput_ResetClearAndCalibration()
    {
        using (Play p = new Play())
        {
            p.Boot();
            // Keys are pressed straight on the frame loop, without a frame in between: cInput
            // reads the key state at the moment GetAxisRaw is called. D gives +1 on Horizontal and
            // S gives -1 on Vertical, from positive minus negative action.
            FrameLoop.PressKey("D");
            Assert.Equal(1f, cInput.GetAxisRaw("Horizontal"));
            FrameLoop.ReleaseKey("D");
            FrameLoop.PressKey("S");
            Assert.Equal(-1f, cInput.GetAxisRaw("Vertical"));
            FrameLoop.ReleaseKey("S");
            p.Run("tap ControlsScreen");
            Assert.NotNull(One("Controls(Clone)").GetComponent<CalibrationWindow>());
            // Fire moves to F only, so Space no longer taps; cInput keeps the first binding set
            // for each action, so ResetControls restores Space while it is still held and tap
            // becomes 1.
            cInput.SetKey("Fire", "F");
            FrameLoop.PressKey("Space");
            Assert.Equal(0f, TouchController.i.tap);
            p.Run("tap ResetControls");
            Assert.Equal(1f, TouchController.i.tap);
            FrameLoop.ReleaseKey("Space");
            p.Wait(0.3f);
            p.Run("press Return");                      // the calibration window calibrates on a key and closes
            Assert.Contains("cInput: calibrated", p.Log);
            Assert.True(p.Until(() => p.State == "MainMenu", 1f));
            Assert.Null(One("Controls(Clone)"));
            // Setting clear on the InputManager empties cInput's bindings within a frame; an
            // unbound action then reads false even with its old key down.
            GM.GetComponent<InputManager>().clear = true;
            p.Wait(0.1f);
            FrameLoop.PressKey("Space");
            Assert.False(cInput.GetKey("Fire"));
            FrameLoop.ReleaseKey("Space");
        }
    }

    /// <summary>
    /// Seeds 50 coins so the first character can be bought and the first paid level cannot.
    /// </summary>
    [Fact]
    public void ModeSelect_BrowseBuyChooseAndSpawn()
    {
        using (Play p = new Play(prefs: "int|numCoins|50\n"))
        {
            p.Boot();
            p.Run("tap StartGame");
            ModeSelectMenu m = One("ModeSelect(Clone)").GetComponent<ModeSelectMenu>();
            p.Run("press D");                           // the killer: locked, 40 coins
            Assert.Equal(1, m.characterList.selectedIndex);
            Assert.True(m.characterList.itemCostDisplay.activeSelf);
            Assert.Equal(40, m.characterList.itemCostDisplay.GetComponent<SpriteText>().number);
            // 50 - 40 = 10 coins left; the unlock is saved to the preferences file at once and the
            // price display hides.
            p.Run("press Space");                       // bought
            Assert.Equal(10, GM.numCoins);
            Assert.True(GM.IsUnlocked("killer"));
            Assert.False(m.characterList.itemCostDisplay.activeSelf);
            Assert.Contains("int\tkiller\t1", File.ReadAllText(p.Prefs));
            Assert.True(m.characterSelectMenu.gameObject.activeSelf);
            p.Run("press Space");                       // chosen: on to the levels
            Assert.True(m.levelSelectMenu.gameObject.activeSelf);
            Assert.False(m.characterSelectMenu.gameObject.activeSelf);
            // D moves to the courtyard; with 10 coins against a price of 60 the purchase is
            // refused, nothing is spent, and the price display scales past 1.05 as its shake.
            p.Run("press D", "press Space");            // the courtyard costs 60: not enough, its price shakes
            p.Wait(0.1f);
            Assert.Equal(10, GM.numCoins);
            Assert.False(GM.IsUnlocked("courtyard"));
            Assert.True(m.levelList.itemCostDisplay.transform.localScale.x > 1.05f);
            p.Run("press Escape");                      // one step back
            Assert.True(m.characterSelectMenu.gameObject.activeSelf);
            Assert.Equal("ModeSelect", p.State);
            // The selection is kept on the way back: Space picks the bought character again, A
            // moves the level list back to the arena, and Space starts it.
            p.Run("press Space", "press A", "press Space");
            Assert.True(p.Until(() => p.State == "PreGame", 1f));
            Assert.True(Player.isKiller);
            Assert.Equal("Arena(Clone)", GameObject.FindWithTag("GameMode").name);
            Assert.Null(One("ModeSelect(Clone)"));
        }
    }

    /// <summary>
    /// Seeds 45 coins; the two presses take the first character and the first level with no
    /// purchase.
    /// </summary>
    [Fact]
    public void PreGame_PlayerCameraControlStoreHeadline_AndMenuOverTheGame()
    {
        using (Play p = new Play(prefs: "int|numCoins|45\n"))
        {
            p.Boot();
            p.Run("tap StartGame", "press Space", "press Space");
            Assert.True(p.Until(() => p.State == "PreGame", 1f));
            // Before about one second of PreGame the player can't move and the camera has no
            // target; one store tile and four enemies are already placed.
            CameraBehavior cam = Camera.main.GetComponent<CameraBehavior>();
            Assert.NotNull(Player);
            Assert.False(Player.controllable);
            Assert.Null(cam.target);
            Assert.Single(Tagged("StoreTile"));
            Assert.Equal(4, Tagged("Enemy").Count);
            Assert.True(HUDManager.i.newsOverlay.activeSelf);
            Assert.Equal("Live: a quiet day on the grid", p.Ticker);
            p.Wait(1.1f);
            Assert.True(Player.controllable);
            Assert.Equal(Player.transform, cam.target);
            // Escape during PreGame opens the main menu paused, but no game has started, so
            // StartGame leads to a new mode choice.
            p.Run("press Escape");
            Assert.Equal("MainMenu", p.State);
            Assert.True(GM.isPaused);
            p.Run("tap StartGame", "press Space", "press Space");   // no game in progress yet: a new choice
            Assert.True(p.Until(() => p.State == "PreGame", 1f));
            // A second selection replaces the first player and arena: each is found exactly once.
            Assert.Single(All("Block"));
            Assert.Single(All("Arena"));
        }
    }

    /// <summary>
    /// Shooting with recoil, the out-of-ammo case, a one-cell roll, and a roll stopped by the arena
    /// wall.
    /// </summary>
    [Fact]
    public void PlayerBlock_FireRecoilOutOfAmmo_RollOneCell_WallsBlock()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            Vector3 start = Player.transform.position;
            p.Run("press Space");
            p.Wait(0.5f);
            // One shot takes ammo from 6 to 5 and pushes the block one unit against the shot's
            // velocity, so the dot product of recoil and velocity is negative.
            GameObject shot = Tagged("Projectile").Single();
            Assert.Equal(5, Player.ammo);
            Assert.Equal(1, GM.numberOfShotsFired);
            Vector3 recoil = Player.transform.position - start;
            Assert.Equal(1f, recoil.magnitude, 3);
            Assert.True(Vector3.Dot(recoil, shot.GetComponent<Rigidbody>().velocity) < 0f);

            // With no ammo, firing only posts the headline; the shot counter stays at 1.
            Player.ammo = 0;
            p.Run("press Space");
            p.Wait(0.1f);
            Assert.Equal("Breaking: Shooter out of ammo!", p.Ticker);
            Assert.Equal(1, GM.numberOfShotsFired);

            p.Wait(0.3f);
            start = Player.transform.position;
            Vector3 way = Way(1, 0);
            p.Run("hold D 0.2");
            p.Wait(0.3f);
            Assert.Equal(way, Player.transform.position - start);
            // One cell before the arena's wall: the block rolls into the last cell and no further.
            way = Way(1, 0);
            // The wall coordinate on the moved axis: 7 towards +x or +z, -8 towards -x, -7 towards
            // -z.
            float limit = way.x > 0 ? 7 : way.x < 0 ? -8 : way.z > 0 ? 7 : -7;
            // Squaring the step's components gives the unsigned axis, e.g. step (-1,0,0) gives
            // axis (1,0,0). The next line keeps the other coordinates, sets this one to the limit
            // and steps back once: for step (1,0,0) x becomes 7 - 1 = 6, and for (-1,0,0) x
            // becomes -8 + 1 = -7.
            Vector3 axis = Vector3.Scale(way, way);
            Player.transform.position = Vector3.Scale(Player.transform.position, Vector3.one - axis) + axis * limit - way;
            // Holding D for a full second would roll several cells, so ending exactly on the limit
            // shows the wall stops it.
            p.Run("hold D 1");
            p.Wait(0.3f);
            Assert.Equal(limit, Vector3.Dot(Player.transform.position, axis), 3);
        }
    }

    /// <summary>
    /// The first kill turns PreGame into Active, and clearing a wave brings a larger one.
    /// </summary>
    [Fact]
    public void EnemiesAndWaves_FirstKillStartsTheGame_WavesGrow()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Wait(0.6f);
            Assert.Equal(4, Tagged("Enemy").Count);
            Assert.Equal(2, Tagged("Civilian").Count);
            Assert.Equal(4, EnemyManager.i.numEnemies);
            // An enemy in the line of fire: the shot kills it.
            GameObject target = Tagged("Enemy").OrderBy(e => e.transform.position.z).First();
            target.transform.position = Player.transform.position + new Vector3(0, 0, 3);
            p.Run("press Space");
            Assert.True(p.Until(() => p.State == "Active", 1f));
            Assert.False(target);
            Assert.Equal(1, GM.numberOfKills);
            Assert.Equal(1, GM.numberOfShotsFired);
            Assert.Equal(3, EnemyManager.i.numEnemies);
            Assert.True(GM.gameInProgress);
            Assert.Equal(1, GM.startedGames);
            Assert.True(GM.GetComponent<AudioSource>().isPlaying);
            Assert.Equal("Innocent block murdered! Join us live on the scene!", p.Ticker);
            // Killing the three that are left ends the first wave; after the 2 s gap the next wave
            // has 6 enemies and 4 civilians. Kills total 1 + 3 = 4.
            foreach (GameObject e in Tagged("Enemy")) e.GetComponent<BlockController>().Kill();
            p.Wait(0.1f);
            Assert.Equal(1, EnemyManager.i.enemyLevel);
            Assert.Empty(Tagged("Enemy"));
            p.Wait(2f);
            Assert.Equal(6, Tagged("Enemy").Count);
            Assert.Equal(4, Tagged("Civilian").Count);
            Assert.Equal(4, GM.numberOfKills);
        }
    }

    /// <summary>
    /// A civilian kill drops coins, and being out of ammo brings ammo and then a store, placed to
    /// fit between nearby walls.
    /// </summary>
    [Fact]
    public void Powerups_CivilianCoins_AmmoAndStoreSuppliedWhenOut()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            int Count(Powerup.PowerupType t) { return Tagged("Powerup").Count(g => g.GetComponent<Powerup>().type == t); }
            int coins = Count(Powerup.PowerupType.Coin);
            Tagged("Civilian")[0].GetComponent<BlockController>().Kill();
            p.Wait(0.1f);
            Assert.True(Count(Powerup.PowerupType.Coin) >= coins + 2);
            Assert.NotNull(One("CivilianSplat(Clone)"));
            // Two kills: the one already counted once the game is Active (the game-over test
            // records kills=1 at that point) plus this civilian.
            Assert.Equal(2, GM.numberOfKills);
            Assert.Empty(Tagged("StoreTile"));
            Player.ammo = 0;                            // out of ammo for a while: ammo by the player, and a store
            // Within 22 s an ammo pickup must appear less than 3 units from the player.
            Assert.True(p.Until(() => Tagged("Powerup").Any(g => g.GetComponent<Powerup>().type == Powerup.PowerupType.Ammo
                && (g.transform.position - Player.transform.position).magnitude < 3f), 22f));
            Assert.Single(Tagged("StoreTile"));
            GameObject store = Tagged("StoreTile")[0];
            Vector3 at = Player.transform.position;     // walls near in all eight directions: the next store comes inside them
            // Builds a 5 by 5 ring of wall cubes around the player: the 16 cells where x or z is
            // ±2. The next store must land strictly inside it, less than 2 units away on both
            // axes.
            for (int x = -2; x <= 2; x++)
                for (int z = -2; z <= 2; z++)
                    if (Mathf.Abs(x) == 2 || Mathf.Abs(z) == 2)
                    {
                        GameObject wall = new GameObject("Wall");
                        wall.layer = Scene.WallLayer;
                        wall.transform.position = at + new Vector3(x, 0.5f, z);
                        wall.AddComponent<BoxCollider>();
                    }
            // The first store leaves on its own, and its replacement is the one checked.
            Assert.True(p.Until(() => !store, 22f));
            p.Wait(0.1f);
            Vector3 inside = Tagged("StoreTile").Single().transform.position - at;
            Assert.True(Mathf.Abs(inside.x) < 2f && Mathf.Abs(inside.z) < 2f);
        }
    }

    /// <summary>
    /// Seeds 45 coins; the store shows three priced slots, charges only the one picked up, and
    /// allows three openings.
    /// </summary>
    [Fact]
    public void Store_OpensThreePricedSlots_ChargesTheOneTaken_UsesRunOut()
    {
        using (Play p = new Play(prefs: "int|numCoins|45\n"))
        {
            p.Boot().Start();
            Freeze();
            foreach (GameObject g in Tagged("StoreTile").Concat(Tagged("Powerup"))) Object.Destroy(g);   // the pre-game store may have opened as the player landed
            p.Wait(0.05f);
            // The store is spawned far from the player, at z = -20, so that it opens only when
            // moved onto the player.
            PowerupManager.i.SpawnStore(new Vector3(0, 0, -20));
            p.Wait(0.05f);
            Store s = Tagged("StoreTile").Single().GetComponent<Store>();
            Assert.Equal("II", s.canUseText.text);
            // The player inside the store, clear of its three slots.
            s.transform.position = Player.blockGeo.position - s.transform.rotation * new Vector3(-1.5f, 0.5f, -1.5f);
            p.Wait(0.1f);
            Powerup[] slots = Tagged("Powerup").Select(g => g.GetComponent<Powerup>()).Where(u => u.spawnInPlace).ToArray();
            Assert.Equal(3, slots.Length);
            Assert.Equal(new[] { "5", "15", "30" }, s.slotTexts.Select(t => t.text));
            Assert.All(s.slotTexts, t => Assert.True(t.gameObject.activeSelf));
            Assert.Equal("I", s.canUseText.text);
            p.Wait(0.4f);
            // Stepping onto the 15-coin slot takes it: 45 - 15 = 30 coins. All three slots and
            // their prices then go away, so only one item is bought per opening.
            Powerup taken = slots.Single(u => u.price == 15);
            Player.transform.position = new Vector3(taken.transform.position.x - 0.5f, 0, taken.transform.position.z + 0.5f);
            p.Wait(0.1f);
            Assert.Equal(30, GM.numCoins);
            Assert.All(slots, u => Assert.False(u));
            Assert.All(s.slotTexts, t => Assert.False(t.gameObject.activeSelf));
            for (int n = 0; n < 2; n++)                 // out and in again: the last two openings
            {
                Player.transform.position += Vector3.up * 20;
                p.Wait(0.1f);
                Player.transform.position -= Vector3.up * 20;
                p.Wait(0.1f);
                Assert.Equal(3, Tagged("Powerup").Count(g => g.GetComponent<Powerup>().spawnInPlace));
            }
            Assert.Equal("", s.canUseText.text);
            // Leaving with no openings left shrinks the store's quad below 0.9 and then destroys
            // the store, with no coins charged.
            Player.transform.position += Vector3.up * 20;
            p.Wait(0.6f);
            Assert.True(s.quad.localScale.x < 0.9f);
            Assert.True(p.Until(() => !s, 2f));
            Assert.Equal(30, GM.numCoins);
        }
    }

    /// <summary>
    /// Ticker rotation before, during and after a game, the one-slot queue, and immediate
    /// headlines.
    /// </summary>
    [Fact]
    public void NewsTicker_StartGameEndQueuedAndCustomHeadlines()
    {
        string[] gameTexts = { "One derezzed by crazed shooter!", "Shooter appears fully stocked!", "Markets flat as ever", "Local block wins baking contest",
            "Traffic: all lanes rolling", "Join the discussion! #BlockLivesMatter!", "Tweet your thoughts to #BlockLivesMatter!" };
        string[] endTexts = { "Grid mourns its blocks", "Investigators comb the scene", "Questions raised over block safety", "Shooter derezzed 1 in gruesome tally!" };
        using (Play p = new Play())
        {
            p.Boot();
            p.Run("tap StartGame", "press Space", "press Space");
            Assert.True(p.Until(() => p.State == "PreGame", 1f));
            Assert.Equal("Live: a quiet day on the grid", p.Ticker);
            p.Wait(5.1f);
            Assert.Contains(p.Ticker, StartTexts);
            Freeze();
            p.Activate();
            Assert.Equal("Innocent block murdered! Join us live on the scene!", p.Ticker);
            // Queued headlines wait for the current one to end; the queue holds only one, so
            // "Dropped" never shows. The 6.1 s wait covers the rest of the kill headline.
            GM.textScroll.SendHeadline("Queued one", 3f, true);
            GM.textScroll.SendHeadline("Dropped", 3f, true);
            Assert.Equal("Innocent block murdered! Join us live on the scene!", p.Ticker);
            p.Wait(6.1f);
            Assert.Equal("Queued one", p.Ticker);
            p.Wait(3.1f);
            Assert.Contains(p.Ticker, gameTexts);
            // Without the queue flag a headline replaces the current one at once.
            GM.textScroll.SendHeadline("Custom now", 2f);
            Assert.Equal("Custom now", p.Ticker);
            Player.Kill();
            Assert.True(p.Until(() => p.State == "PostGame", 1f));
            Assert.Equal("Shooter derezzed! Finally an end to the madness.", p.Ticker);
            // The death headline is timed in game time, and the slow motion after the player's
            // death makes its 5 seconds last longer in real time.
            p.Wait(5.1f);                               // the death's slow motion stretches it
            Assert.Equal("Shooter derezzed! Finally an end to the madness.", p.Ticker);
            // The final tally headline gives the kill count, here the single kill from Activate.
            Assert.True(p.Until(() => p.Ticker == "1 derezzed in final gruesome tally.", 5f));
            p.Wait(5.1f);
            Assert.Contains(p.Ticker, endTexts);
        }
    }

    /// <summary>
    /// Pausing from the HUD and from the menu over a game, and resuming the same game with its
    /// physics restored.
    /// </summary>
    [Fact]
    public void PauseAndResume_MenuOverTheGameFreezesActorsAndReturnsToIt()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            p.Activate();
            p.Run("press Space");
            p.Wait(0.1f);
            GameObject shot = Tagged("Projectile").Single();
            Rigidbody rb = shot.GetComponent<Rigidbody>();
            ParticleSystem trail = shot.GetComponentInChildren<ParticleSystem>();
            Vector3 velocity = rb.velocity;
            p.Run("tap Pause");                         // the HUD's buttons
            // The position is taken after the pause, so any later movement means the shot was not
            // frozen.
            Vector3 held = shot.transform.position;
            p.Wait(0.3f);
            Assert.True(GM.isPaused);
            Assert.Equal(held, shot.transform.position);
            p.Run("tap Resume");
            Assert.False(GM.isPaused);
            p.Run("press Escape");
            Assert.Equal("MainMenu", p.State);
            Assert.True(GM.isPaused);
            p.Wait(0.2f);
            // While the menu is over the game, enemies, the shot and the game timer must not
            // change for a full second. The shot's body is made kinematic and its trail paused.
            Vector3[] blocks = Tagged("Enemy").Select(e => e.transform.position).ToArray();
            Vector3 at = shot.transform.position;
            float gameTimer = GM.gameTimer;
            p.Wait(1f);
            Assert.Equal(blocks, Tagged("Enemy").Select(e => e.transform.position).ToArray());
            Assert.Equal(at, shot.transform.position);
            Assert.True(rb.isKinematic);
            Assert.True(trail.isPaused);
            Assert.Equal(gameTimer, GM.gameTimer);
            // StartGame returns to the game in progress (startedGames stays 1). The game stays
            // paused for up to 0.6 s, and then the shot has its old velocity exactly.
            p.Run("tap StartGame");                     // back to the game in progress, not a new one
            Assert.Equal("Active", p.State);
            Assert.Equal(1, GM.startedGames);
            Assert.True(GM.isPaused);
            Assert.True(p.Until(() => !GM.isPaused, 0.6f));
            p.Wait(0.15f);
            Assert.False(rb.isKinematic);
            Assert.Equal(velocity, rb.velocity);
            Assert.True(trail.isPlaying);
            Assert.NotEqual(at, shot.transform.position);
            Assert.True(GM.gameTimer > gameTimer);
            p.Wait(1f);
            Assert.NotEqual(blocks, Tagged("Enemy").Select(e => e.transform.position).ToArray());
        }
    }

    /// <summary>
    /// Game over is counted, saved and logged, and a line goes to the scores file and the server.
    /// The results then lead through the score menu to mode select.
    /// </summary>
    [Fact]
    public void GameOver_CountedSavedSentThenScoreRecordingAdAndModeSelect()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            p.Wait(0.5f);
            Player.Kill();
            Assert.True(p.Until(() => p.State == "PostGame", 1f));
            Assert.Equal(1, GM.completedGames);
            Assert.Contains("int\tcompletedGames\t1", File.ReadAllText(p.Prefs));
            Assert.Equal("Shooter derezzed! Finally an end to the madness.", p.Ticker);
            Assert.Contains("Analytics event gameOver: kills=1 level=0 shotsFired=0", p.Log);
            Assert.False(GM.GetComponent<AudioSource>().isPlaying);
            // Scores file lines are tab-separated key=value fields after a leading date field;
            // this single line is used below to find the matching upload.
            string line = File.ReadAllLines(p.Scores).Single();
            Assert.Contains("gameMode=Arena(Clone)", line);
            Assert.Contains("\tscore=1\t", line);
            Assert.Contains("\tstartedGames=1\tcompletedGames=1\t", line);
            p.Wait(1.9f);
            // Results take no input for two seconds; PressUntil then keeps pressing Space until
            // the ScoreMenu state.
            p.Run("press Space");                       // too early: results stay two seconds
            Assert.Equal("PostGame", p.State);
            Assert.True(p.PressUntil("Space", "ScoreMenu"));
            Assert.NotNull(One("ScoreScreen(Clone)"));
            p.Wait(1.1f);
            Assert.Equal("1", One("Score").GetComponent<TextMeshPro>().text);
            p.Run("press Space");
            Assert.Equal("EditRecording", p.State);
            Assert.Null(GameObject.FindWithTag("GameMode"));
            Assert.False(HUDManager.i.newsOverlay.activeSelf);
            Assert.True(p.Until(() => p.State == "ModeSelect", 1f));   // no ad due: on to mode select
            string date = line.Split('\t')[0];
            Assert.True(p.Until(() => p.Log.Contains("Score sent: ok"), 10f, true));
            string sent;
            // StubServer appends to its Scores list under a lock on that list from its connection
            // threads, so it is read under the same lock. The body is URL-encoded, so it is
            // decoded before matching the date and checking score=1.
            lock (Server.Scores) sent = WebUtility.UrlDecode(Server.Scores.First(s => WebUtility.UrlDecode(s).Contains(date)));
            Assert.Contains("&score=1&", sent);
            // The two presses pick the first character and level again. Dying before any kill
            // leaves the game time at 0 in the second scores line.
            p.Run("press Space", "press Space");        // a second game, over before its first kill
            Assert.True(p.Until(() => p.State == "PreGame", 1f));
            Player.Kill();
            Assert.True(p.Until(() => p.State == "PostGame", 1f));
            Assert.Contains("\tgameTime=0\t", File.ReadAllLines(p.Scores)[1]);
        }
    }

    /// <summary>
    /// The record button toggles recording, sharing logs even with nothing recorded, and a recorded
    /// game plays back with its metadata.
    /// </summary>
    [Fact]
    public void Recording_ButtonTogglesRec_GamePlaysBackWithMetadata_Share()
    {
        using (Play p = new Play())
        {
            p.Boot();
            GameObject rec = RecordManager.i.recText;
            p.Run("tap RecordButton");
            Assert.True(RecordManager.i.isOn);
            Assert.True(rec.activeSelf);
            Assert.True(Everyplay.IsRecording());
            p.Run("tap RecordButton");
            Assert.False(RecordManager.i.isOn);
            Assert.False(rec.activeSelf);
            Assert.False(Everyplay.IsRecording());
            p.Run("tap Share");
            Assert.Contains("Everyplay: sharing last recording", p.Log);
            Assert.False(RecordManager.i.hasRecorded);
            // Recording is switched on before the game, so the game played next is the one played
            // back.
            p.Run("tap RecordButton");
            p.Start();
            Freeze();
            p.Activate();
            Player.Kill();
            Assert.True(p.Until(() => p.State == "PostGame", 1f));
            p.Wait(0.1f);                               // a held button skips nothing
            Assert.True(p.PressUntil("Space", "ScoreMenu"));
            Assert.True(p.PressUntil("Space", "EditRecording"));
            p.Wait(0.1f);
            // The metadata is taken from the finished game: one kill, wave 1 and no shots fired.
            Assert.Contains("Everyplay: playing last recording [kills=1, wave=1, shots_fired=0]", p.Log);
            Assert.False(Everyplay.IsRecording());
            Assert.False(rec.activeSelf);
            Assert.False(RecordManager.i.hasRecorded);
        }
    }

    /// <summary>
    /// Ad time builds only while a game is in progress, and after 30 s an ad shows paused, then
    /// returns to the main menu.
    /// </summary>
    [Fact]
    public void Ads_AfterEnoughPlayTheAdShowsPaused_ThenMainMenu()
    {
        using (Play p = new Play())
        {
            p.Boot();
            AdManager ad = GM.adManager;
            p.Start();
            Freeze();
            Assert.Equal(0f, ad.timer);                 // only a game in progress counts
            p.Activate();
            // 30 s of active play is enough for ShowAd from the menu over the game. The ad screen
            // shows over the main menu and closes within about 5 s.
            p.Wait(30f);
            p.Run("press Escape", "tap ShowAd");        // from the menu over the game
            Assert.NotNull(One("AdScreen(Clone)"));
            Assert.NotNull(One("MainMenu(Clone)"));
            p.Wait(1f);
            Assert.True(GM.isPaused);
            Assert.True(p.Until(() => One("AdScreen(Clone)") == null, 4f));
            p.Run("tap StartGame");
            // 31 s more brings the timer to at least 30 again. The ad then shows by itself after
            // the recording step, and the timer restarts at 0.
            p.Wait(31f);
            Assert.True(ad.timer >= 30f);
            Player.Kill();
            Assert.True(p.Until(() => p.State == "PostGame", 1f));
            p.Wait(0.1f);                               // a held button skips nothing
            Assert.True(p.PressUntil("Space", "ScoreMenu"));
            Assert.True(p.PressUntil("Space", "EditRecording"));
            Assert.True(p.Until(() => One("AdScreen(Clone)") != null, 1f));
            Assert.Equal("ShowAd", p.State);
            Assert.True(GM.isPaused);
            Assert.Equal(0f, ad.timer);
            // The ad lasts more than 3.5 s and less than 4.5 s before the main menu.
            p.Wait(3.5f);
            Assert.Equal("ShowAd", p.State);
            Assert.True(p.Until(() => p.State == "MainMenu", 1f));
            p.Wait(0.1f);
            Assert.Null(One("AdScreen(Clone)"));
        }
    }

    /// <summary>
    /// Damped following, orbiting by key, zoom by nearest enemy distance, explosion shake, the
    /// camera zone's fixed bearing, and reset.
    /// </summary>
    [Fact]
    public void Camera_FollowsDamped_Orbits_ZoomsOnNearEnemy_Shakes_TurnsInZone_Resets()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            CameraBehavior cam = Camera.main.GetComponent<CameraBehavior>();
            Transform ct = cam.transform;
            // The camera zone is turned off so that it doesn't turn the camera during the first
            // checks; the 20 s wait lets the camera settle.
            GameObject zone = One("CameraZone");
            zone.SetActive(false);
            p.Wait(20f);
            // Bearing is the camera's angle around the player in the x-z plane, in radians from
            // +x; π/2 means the camera is on the player's +z side.
            float Bearing() { Vector3 d = ct.position - Player.transform.position; return Mathf.Atan2(d.z, d.x); }
            Vector3 before = ct.position, way = Way(1, 0);
            Player.transform.position += way;
            p.Wait(0.1f);
            // Damping: after one cell of movement, 0.1 s gives a small part of the move (under 60%
            // of the 3 s value), and 3 s gives 0.7 to 1.05 of the cell.
            float early = Vector3.Dot(ct.position - before, way);
            p.Wait(3f);
            float late = Vector3.Dot(ct.position - before, way);
            Assert.InRange(early, 0.01f, 0.6f * late);
            Assert.InRange(late, 0.7f, 1.05f);

            float b0 = Bearing();
            // Holding RightArrow for a second orbits the camera by between 0.5 and 1.1 radians
            // once it settles.
            p.Run("hold RightArrow 1");
            p.Wait(3f);
            Assert.InRange(Bearing() - b0, 0.5f, 1.1f);

            int far = 30;
            // Enemies go to x offsets 30, 31, 32, … at z + 30, all far from the player, giving a
            // field of view of 60. One enemy two cells away then narrows it to 40.
            foreach (GameObject e in Tagged("Enemy")) e.transform.position = Player.transform.position + new Vector3(far++, 0, 30);
            p.Wait(5.5f);
            Assert.Equal(60f, Camera.main.fieldOfView, 2);
            Tagged("Enemy")[0].transform.position = Player.transform.position + 2 * Way(0, 1);
            p.Wait(5.5f);
            Assert.Equal(40f, Camera.main.fieldOfView, 2);

            Tagged("Enemy")[0].GetComponent<BlockController>().Kill();     // a kill's explosion shakes the view
            p.Wait(0.2f);
            Assert.NotEqual(Vector3.zero, One("Explosion").GetComponentInChildren<Shake>().shakeVector);
            zone.SetActive(true);
            // With the zone back on and the player at (5, 0, 6), the camera turns to face from +z
            // within 0.35 radians.
            Player.transform.position = new Vector3(5, 0, 6);
            p.Wait(10f);
            Assert.InRange(Bearing(), Mathf.PI / 2 - 0.35f, Mathf.PI / 2 + 0.35f);
            GM.ResetGame();
            Assert.Null(cam.target);
        }
    }

    /// <summary>
    /// The player's death slows time to 0.3, parents debris to the death effect, fades its light
    /// and shakes the view, then cleans up and restores time and the video filter.
    /// </summary>
    [Fact]
    public void Effects_PlayerDeath_SlowMotionDebrisFadeShake_ThenGoneAndRestored()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            VideoPostProcess filter = GameObject.FindWithTag("UICamera").GetComponent<VideoPostProcess>();
            float tracking = filter.tracking;
            Player.Kill();
            p.Wait(0.05f);
            GameObject death = One("PlayerDeath(Clone)");
            Assert.Same(GM.transform, death.transform.parent);
            Assert.Equal(0.3f, GM.timeScale);
            p.Wait(0.25f);
            Assert.Equal(0.3f, Time.timeScale, 3);
            // The debris is the explosion at the death effect's own position, parented to it; its
            // light is partway through a fade, between 0.01 and 1.99.
            GameObject debris = All("Explosion").Single(e => (e.transform.position - death.transform.position).magnitude < 0.01f);
            Assert.Same(death.transform, debris.transform.parent);
            Light light = debris.GetComponent<Light>();
            Assert.InRange(light.intensity, 0.01f, 1.99f);
            Shake shake = death.GetComponentInChildren<Shake>();
            Assert.True(p.Until(() => shake.shakeVector != Vector3.zero, 4f));
            // Once the death effect is destroyed the target time scale is back to 1, the filter's
            // tracking value is restored, and the debris is gone with its parent.
            Assert.True(p.Until(() => !death, 8f));
            Assert.Equal(1f, GM.timeScale);
            Assert.Equal(tracking, filter.tracking);
            Assert.False(debris);
            p.Wait(0.7f);                               // the time scale is polled on scaled time
            Assert.Equal(1f, Time.timeScale);
        }
    }

    /// <summary>
    /// Digit sprites of a number, a counting value display, and a downloaded tweet feed that
    /// scrolls and repeats.
    /// </summary>
    [Fact]
    public void Displays_SpriteTextDigits_ValueDisplayCounts_TwitterFeedDownloadsAndScrolls()
    {
        using (Play p = new Play())
        {
            p.Boot();
            p.Run("tap StartGame", "press D");
            p.Wait(0.05f);
            SpriteText cost = One("ModeSelect(Clone)").GetComponent<ModeSelectMenu>().characterList.itemCostDisplay.GetComponent<SpriteText>();
            // The filter on t.gameObject drops children that are already destroyed: a destroyed
            // object compares as false.
            Transform[] digits = cost.transform.Cast<Transform>().Where(t => t.gameObject).ToArray();
            Assert.Equal(new[] { "Cost$", "Cost4", "Cost0" }, digits.Select(t => t.name));
            // The price 40 shows as three sprites, "$", "4" and "0", spaced 0.5 apart from x =
            // -0.75.
            Assert.Equal(new[] { -0.75f, -0.25f, 0.25f }, digits.Select(t => t.localPosition.x));

            GameObject score = Object.Instantiate(GM.S_GameMasterScoreMenu.scoreMenuPrefab);
            p.Wait(0.05f);
            ValueDisplay vd = score.GetComponentInChildren<ValueDisplay>();
            vd.ChangeValue(20);
            var shown = new System.Collections.Generic.List<string>();
            // The text is sampled each frame for 45 frames, and each change is recorded once. The
            // value counts up from 0 in steps of 8 and stops at 20: 0, 8, 16, 20.
            for (int n = 0; n < 45; n++)
            {
                string t = vd.GetComponent<TextMeshPro>().text;
                if (shown.Count == 0 || shown[shown.Count - 1] != t) shown.Add(t);
                p.Wait(GameHost.FrameTime);
            }
            Assert.Equal(new[] { "0", "8", "16", "20" }, shown);
            Object.Destroy(score);

            p.Run("press A", "press Space", "press Space");
            Assert.True(p.Until(() => p.State == "PreGame", 1f));
            TextMeshProUGUI feed = One("TwitterFeed").GetComponent<TextMeshProUGUI>();
            // The feed joins the downloaded tweets with "  -  " and scrolls left 60 units in 0.5
            // s.
            Assert.True(p.Until(() => feed.text == "first tweet  -  second tweet", 0.5f));
            float x = feed.transform.position.x;
            p.Wait(0.5f);
            Assert.Equal(x - 60f, feed.transform.position.x, 1);
            // A second copy appears more than 300 units to the right of the first, and the first
            // is destroyed within 20 s.
            Assert.True(p.Until(() => All("TwitterFeed").Count == 2, 5f));
            Transform copy = All("TwitterFeed").Single(g => g != feed.gameObject).transform;
            Assert.True(copy.position.x > feed.transform.position.x + 300f);
            Assert.True(p.Until(() => !feed, 20f));
        }
    }

    [Fact]
    public void Audio_SettingsDriveMusicAndListener_PausableEffectsAndMusicFollowTheGame()
    {
        // Seeding sfx off mutes the listener, but the game's music source ignores listener volume,
        // so it still plays.
        using (Play p = new Play(prefs: "int|sfx|0\n"))
        {
            p.Boot();
            p.Wait(0.5f);
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(One("Music").GetComponent<AudioSource>().isPlaying);
            AudioSource music = GM.GetComponent<AudioSource>();
            Assert.True(music.ignoreListenerVolume);
            p.Run("tap SettingsMenu", "tap ToggleSFX");
            p.Wait(0.5f);
            Assert.Equal(1f, AudioListener.volume);
            // The music toggle enables and disables the music source; the menu's own music follows
            // it after returning to the main menu.
            p.Run("tap ToggleMusic");
            p.Wait(0.5f);
            Assert.False(music.enabled);
            p.Run("tap MainMenu", "wait 0.1");
            Assert.False(One("Music").GetComponent<AudioSource>().isPlaying);
            p.Run("tap SettingsMenu", "tap ToggleMusic");
            p.Wait(0.5f);
            Assert.True(music.enabled);
            p.Run("tap MainMenu", "wait 0.1");
            Assert.True(One("Music").GetComponent<AudioSource>().isPlaying);
            p.Start();
            Freeze();
            p.Activate();
            Assert.True(music.isPlaying);
            Assert.True(One("Explosion").GetComponentInChildren<AudioSource>().isPlaying);
            // Rolling plays the player's Action1 effect sound, which pauses with the menu over the
            // game and plays again once the game resumes.
            p.Run("hold D 0.2");
            p.Wait(0.3f);
            AudioSource fx = Player.GetComponentsInChildren<EffectsScript>().First(e => e.fxEvent == EffectsManager.FXEvent.Action1).GetComponent<AudioSource>();
            Assert.True(fx.isPlaying);
            p.Run("press Escape");
            p.Wait(0.1f);
            // Only the game's sounds stop: a source under the main camera still plays in the menu.
            Assert.Contains(Camera.main.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);   // the menu's glitch sound plays on
            p.Wait(0.4f);
            Assert.False(music.isPlaying);
            Assert.False(fx.isPlaying);
            p.Run("tap StartGame");
            p.Wait(1f);
            Assert.True(music.isPlaying);
            Assert.True(fx.isPlaying);
        }
    }

    /// <summary>
    /// Each click sends the credits' test object to its next position: (-3, -2, 0), then (3, -2,
    /// 0), then (0, 1, 0). A move takes about a second, so at 0.3 s the object is between the first
    /// two.
    /// </summary>
    [Fact]
    public void TweaserTest_MovesThroughItsPositionsOnEachClick()
    {
        using (Play p = new Play())
        {
            p.Boot();
            p.Run("tap CreditsScreen");
            Transform t = One("TweaserTest").transform;
            p.Wait(1.1f);
            Assert.Equal(0f, (t.position - new Vector3(-3, -2, 0)).magnitude, 3);
            p.Run("click");
            p.Wait(0.3f);
            Assert.InRange(t.position.x, -2.9f, 2.9f);
            p.Wait(0.8f);
            Assert.Equal(0f, (t.position - new Vector3(3, -2, 0)).magnitude, 3);
            p.Run("click");
            p.Wait(1.1f);
            Assert.Equal(0f, (t.position - new Vector3(0, 1, 0)).magnitude, 3);
        }
    }
}
