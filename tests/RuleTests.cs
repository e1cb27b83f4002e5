/*
 * Xunit facts that drive the game through Play and check its rules frame by frame. Most build a
 * game, boot it to the main menu, start a level, freeze enemies and civilians so positions and
 * counts hold still, and make the first kill; they then set fields directly and wait game time
 * before asserting. Tests that need no level create their own GameObjects, with FrameLoop.Reset
 * before and in a finally after, so nothing they make stays in the scene. The assembly turns off
 * parallel tests, which these rely on because they share statics such as GameMaster.i and the one
 * score server.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Play;
using HT = NewsTextScroll.HeadlineType;
using PT = Powerup.PowerupType;

// The rules, branches and error paths that the game rests on.
public class RuleTests
{
    // A state that writes down what the machine calls on it.
    class Rec : FSMState
    {
        /// <summary>
        /// One list is shared by every Rec in a test, so the calls made on all the states land in a
        /// single ordered sequence.
        /// </summary>
        public readonly List<string> Log;
        public readonly string Name;
        /// <summary>
        /// This runs at the end of Reason, so a test can switch states from inside a frame and see
        /// which calls the machine then skips.
        /// </summary>
        public System.Action OnReason;
        public Rec(string name, List<string> log) { Name = name; Log = log; }
        public override void OnEnter() { Log.Add(Name + " enter"); }
        /// <summary>
        /// The data overload logs its argument, so "C enter 2" in the expected log shows that
        /// GoToState passed 2 through rather than calling plain OnEnter.
        /// </summary>
        public override void OnEnter(object data) { Log.Add(Name + " enter " + data); }
        public override void Reason() { Log.Add(Name + " reason"); if (OnReason != null) OnReason(); }
        public override void OnUpdate() { Log.Add(Name + " update"); }
        public override void OnExit() { Log.Add(Name + " exit"); }
    }

    [Fact]
    public void StateMachine_FirstStateOnFirstFrame_PushKeepsTheOneBelow_PopResumesIt_GoToReplaces()
    {
        // The frame loop starts empty, so the machine's only frames are the ones stepped here.
        FrameLoop.Reset();
        try
        {
            List<string> log = new List<string>();
            FSMSystem fsm = new GameObject("Machine").AddComponent<FSMSystem>();
            Rec a = new Rec("A", log), b = new Rec("B", log), c = new Rec("C", log);
            fsm.AddState(a);
            fsm.AddState(b);
            fsm.AddState(c);
            // Adding states enters none of them: the first one added, A, is entered by the first
            // Step, which then runs its Reason and OnUpdate.
            Assert.Null(fsm.CurrentState);
            FrameLoop.Step(0.1f);
            // Pushing enters B over A with no exit for A, so A keeps its place below.
            fsm.PushState(b);
            FrameLoop.Step(0.1f);
            // Popping exits B and makes A current again without a second enter, which is why the
            // expected log has only one "A enter" before "A exit".
            fsm.PopState();
            Assert.Same(a, fsm.CurrentState);
            // GoToState exits A, then enters C with the data 2.
            fsm.GoToState(c, 2);
            c.OnReason = () => fsm.GoToState(a);        // left during Reason: no update this frame
            FrameLoop.Step(0.1f);
            Assert.Same(a, fsm.CurrentState);
            // Each frame runs Reason, then OnUpdate. The last frame ends at "A enter" because the
            // switch made inside C's Reason exits C and enters A at once.
            Assert.Equal(new[] { "A enter", "A reason", "A update", "B enter", "B reason", "B update", "B exit",
                "A exit", "C enter 2", "C reason", "C exit", "A enter" }, log);
        }
        finally { FrameLoop.Reset(); }
    }

    [Fact]
    public void PostGame_PausedStatePushedWhilePaused_PopsOnResume_PostGameCarriesOn()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            // Killing the player after activation ends the game, which the machine shows as
            // PostGame.
            Player.Kill();
            Assert.True(p.Until(() => p.State == "PostGame", 1f));
            p.Wait(0.5f);
            // A coin is placed as a drop and put under GM's transform, as spawned blocks are in
            // the enemy test, so the pause below has a pickup to reach.
            Powerup drop = Object.Instantiate(PowerupManager.i.coinPowerup, new Vector3(-5, 0, -5), Quaternion.identity).GetComponent<Powerup>();
            drop.transform.parent = GM.transform;
            // Pausing pushes Paused over PostGame; the drop reports itself paused and the touch
            // joystick is switched off.
            GM.Pause();
            p.Wait(0.05f);
            Assert.Equal("Paused", p.State);
            Assert.True(drop.__isPaused);
            Assert.False(TouchController.i.touchJoystickEnabled);
            GM.Resume();
            p.Wait(0.05f);
            // Resume pops back to the same PostGame rather than entering it afresh. completedGames
            // stays 1 and the scores file still holds one line, so the end-of-game work ran once.
            Assert.Equal("PostGame", p.State);
            Assert.False(drop.__isPaused);
            Assert.Equal(1, GM.completedGames);
            Assert.Single(File.ReadAllLines(p.Scores));
            // After the pause, PostGame still leads on to the score menu, reached by pressing
            // Space once a frame.
            Assert.True(p.PressUntil("Space", "ScoreMenu"));
        }
    }

    [Fact]
    public void Actor_PauseStopsBodiesAndParticles_ResumeGivesBackVelocity_KinematicStaysKinematic()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            // The object stays inactive until both bodies, the particle system and the Actor are
            // on it, so the Actor's start-up, which Unity runs on activation, finds all of them.
            GameObject root = new GameObject("Actor");
            root.SetActive(false);
            Rigidbody moving = root.AddComponent<Rigidbody>();
            moving.velocity = new Vector3(0, 0, 3);
            GameObject child = new GameObject("Fixed");
            child.transform.SetParent(root.transform, false);
            Rigidbody fixedBody = child.AddComponent<Rigidbody>();
            // This body is kinematic before any pause, and resume must leave it that way.
            fixedBody.isKinematic = true;
            ParticleSystem particles = child.AddComponent<ParticleSystem>();
            root.AddComponent<Actor>();
            root.SetActive(true);
            // At 3 units a second, 0.2 s moves the body about 0.6 along z, so the later check for
            // more than 0.3 leaves room.
            p.Wait(0.2f);
            GM.Pause();
            p.Wait(0.15f);
            // Pausing makes the moving body kinematic and pauses the child's particles.
            Assert.True(moving.isKinematic);
            Assert.True(particles.isPaused);
            Vector3 at = root.transform.position;
            Assert.True(at.z > 0.3f);
            p.Wait(0.5f);
            // Half a second of paused frames leaves the position exactly as it was.
            Assert.Equal(at, root.transform.position);
            GM.Resume();
            p.Wait(0.15f);
            Assert.False(moving.isKinematic);
            // Resume puts back the velocity held at the pause and clears kinematic only on the
            // body the pause set, and the position moves on along z again.
            Assert.Equal(new Vector3(0, 0, 3), moving.velocity);
            Assert.True(fixedBody.isKinematic);
            Assert.True(particles.isPlaying);
            Assert.True(root.transform.position.z > at.z);
        }
    }

    [Fact]
    public void Gun_RecoilIsOppositeTheSumOfItsMuzzles_BalancedGunsGiveNone_DownwardWins()
    {
        FrameLoop.Reset();
        try
        {
            // Euler(90,0,0) turns a muzzle's local up from +y to +z, and the yaw then swings it
            // round: for Yaw(0) up is +z, for Yaw(90) +x, for Yaw(180) -z. Every expected result
            // below is the direction opposite the sum of these up axes.
            Quaternion Yaw(float y) { return Quaternion.Euler(0, y, 0) * Quaternion.Euler(90, 0, 0); }
            // This turns local up to -y, giving a muzzle that points down.
            Quaternion down = Quaternion.Euler(180, 0, 0);
            BlockController.Direction Recoil(params Quaternion[] muzzles)
            {
                // Each call builds a new gun with one child muzzle per rotation; the Reset in the
                // finally clears them all.
                Gun gun = new GameObject("Gun").AddComponent<Gun>();
                gun.projectileSpawnPoints = muzzles.Select(r =>
                {
                    Transform m = new GameObject("Muzzle").transform;
                    m.SetParent(gun.transform, false);
                    m.localRotation = r;
                    return m;
                }).ToArray();
                return gun.CalculateRecoilDirection();
            }
            Assert.Equal(BlockController.Direction.Back, Recoil(Yaw(0)));
            Assert.Equal(BlockController.Direction.Forward, Recoil(Yaw(180)));
            Assert.Equal(BlockController.Direction.Left, Recoil(Yaw(90)));
            Assert.Equal(BlockController.Direction.Right, Recoil(Yaw(270)));
            Assert.Equal(BlockController.Direction.Up, Recoil(down));
            Assert.Equal(BlockController.Direction.Down, Recoil(Quaternion.identity));
            // Muzzles at -30, 0 and 30 sum to about (0,0,2.73), since the x parts cancel and 1 +
            // 2·cos 30 = 2.73, so the recoil is still Back.
            Assert.Equal(BlockController.Direction.Back, Recoil(Yaw(-30), Yaw(0), Yaw(30)));
            // Opposite muzzles cancel to a zero sum, which gives None.
            Assert.Equal(BlockController.Direction.None, Recoil(Yaw(0), Yaw(180)));
            // The sum is (0,-1,2): the horizontal part is larger, yet Up wins, so a downward
            // muzzle decides the recoil.
            Assert.Equal(BlockController.Direction.Up, Recoil(Yaw(0), Yaw(0), down));
        }
        finally { FrameLoop.Reset(); }
    }

    [Fact]
    public void Ammo_ClampedBelowTheChamber_SpecialGunRunsDryBackToAFullRegular_ReloadCapped_NoGunNoShot()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            // A count above the chamber is brought down: 20 rounds leave 5 after one shot, the 6
            // that AddAmmo caps at below less the round fired.
            Player.ammo = 20;
            Player.Fire();
            Assert.Equal(5, Player.ammo);
            Player.ammo = 0;
            // With no regular rounds left, taking the quad gun with 6 special rounds leaves the
            // regular count at 1.
            Player.GiveQuadGun(6);
            // The GunManager's current gun follows gunType only after a frame, so the wait comes
            // before these checks.
            p.Wait(0.05f);
            Assert.Equal(Gun.Type.Quad, Player.gunType);
            Assert.Equal(Gun.Type.Quad, Player.GetComponent<GunManager>().currentGun.type);
            Assert.Equal(6, Player.alternateAmmo);
            Assert.Equal(1, Player.ammo);
            int shots = GM.numberOfShotsFired;
            // Quad shots give no recoil. Six shots add 24 to the shot count, four per shot.
            for (int n = 0; n < 5; n++) Assert.Equal(BlockController.Direction.None, Player.Fire());
            Assert.Equal(Gun.Type.Quad, Player.gunType);
            Player.Fire();
            Assert.Equal(shots + 24, GM.numberOfShotsFired);
            // The sixth shot uses the last special round, and the player goes back to the regular
            // gun with a full six.
            Assert.Equal(Gun.Type.Regular, Player.gunType);
            Assert.Equal(6, Player.ammo);
            p.Wait(0.05f);
            Assert.Equal(Gun.Type.Regular, Player.GetComponent<GunManager>().currentGun.type);
            Player.ammo = 2;
            // AddAmmo caps at the chamber's six, however much is added.
            Player.AddAmmo(100);
            Assert.Equal(6, Player.ammo);
            // Followers have no gun, so Fire called on one returns None.
            BlockController follower = Tagged("Enemy").Select(e => e.GetComponent<BlockController>()).First(b => b is FollowerBlock);
            Assert.Equal(BlockController.Direction.None, follower.Fire());
        }
    }

    [Fact]
    public void Drops_WeightsNormalised_ChanceDropByWeight_NoAmmoDropsAmmo_LastOfWaveGivesBonus()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            PowerupManager pm = PowerupManager.i;
            // The nine chances are normalised to sum to 1, and ammo's weight is 3 of a total of
            // 11.2.
            Assert.Equal(1f, pm.ammoChance + pm.speedChance + pm.quadChance + pm.tridentChance + pm.grenadeChance + pm.nukeChance
                + pm.coinChance + pm.dashChance + pm.dualChance, 4);
            Assert.Equal(3f / 11.2f, pm.ammoChance, 4);
            // Kills through the given action, then returns the types of only the powerups that
            // appeared, found by comparing against the set taken before.
            List<PT> Dropped(System.Action kill)
            {
                HashSet<GameObject> before = new HashSet<GameObject>(Tagged("Powerup"));
                kill();
                p.Wait(0.05f);
                return Tagged("Powerup").Where(g => !before.Contains(g)).Select(g => g.GetComponent<Powerup>().type).ToList();
            }
            void KillEnemy() { Tagged("Enemy")[0].GetComponent<BlockController>().Kill(); }
            // Every kill drops something and only dash has weight, so the one drop is Dash.
            pm.powerupChance = 1;
            pm.ammoChance = pm.speedChance = pm.quadChance = pm.tridentChance = pm.grenadeChance = pm.nukeChance = pm.coinChance = pm.dualChance = 0;
            pm.dashChance = 1;
            Assert.Equal(new[] { PT.Dash }, Dropped(KillEnemy));
            // With chance drops turned off, a player with no rounds still gets an ammo drop.
            pm.powerupChance = 0;
            Player.ammo = 0;
            Assert.Equal(new[] { PT.Ammo }, Dropped(KillEnemy));
            // One enemy of the first wave is left, so the next kill ends the wave.
            Assert.Single(Tagged("Enemy"));
            int stores = Tagged("StoreTile").Count;
            Player.ammo = 6;
            // Ammo is full and chance drops are off, so what appears here is the wave bonus: one
            // gun or ammo item, at least two coins, one more store tile and confetti.
            List<PT> bonus = Dropped(KillEnemy);
            Assert.Single(bonus, t => t == PT.Ammo || t == PT.DualGun || t == PT.TridentGun || t == PT.QuadGun);
            Assert.True(bonus.Count(t => t == PT.Coin) >= 2);
            Assert.Equal(stores + 1, Tagged("StoreTile").Count);
            Assert.NotNull(One("Confetti(Clone)"));
        }
    }

    [Fact]
    public void Pickups_EachTypeTakesEffectOnTouch_AnUnaffordableOneIsLost()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            PowerupManager pm = PowerupManager.i;
            // Spawns the prefab on the player's block at the given price, steps the player off and
            // back on, and asserts the pickup is gone.
            void Take(Transform prefab, int price = 0)
            {
                Powerup u = Object.Instantiate(prefab, Player.blockGeo.position, Quaternion.identity).GetComponent<Powerup>();
                u.spawnInPlace = true;
                u.price = price;
                p.Wait(0.4f);                           // touching at once does not count: step off and back on
                Player.transform.position += Vector3.up * 20;
                p.Wait(0.05f);
                Player.transform.position -= Vector3.up * 20;
                p.Wait(0.1f);
                // Unity's bool conversion is false once the object is destroyed.
                Assert.False(u);
            }
            Player.ammo = 1;
            // The player cannot pay a price of 999, so the pickup is used up with no effect and
            // ammo stays 1.
            Take(pm.ammoPowerup, 999);
            Assert.Equal(1, Player.ammo);
            Take(pm.ammoPowerup);
            Assert.Equal(6, Player.ammo);
            Take(pm.speedPowerup);
            // The speed pickup sets moveSpeed to 5, and the dash pickup sets recoilDistance to 2.
            Assert.Equal(5f, Player.moveSpeed, 4);
            Take(pm.dashPowerup);
            Assert.Equal(2f, Player.recoilDistance, 4);
            int coins = GM.numCoins;
            Take(pm.coinPowerup);
            Assert.Equal(coins + 1, GM.numCoins);
            foreach (var gun in new[] { (pm.quadGunPowerup, Gun.Type.Quad), (pm.tridentGunPowerup, Gun.Type.Trident),
                (pm.grenadeGunPowerup, Gun.Type.Grenade), (pm.nukePowerup, Gun.Type.Nuke), (pm.dualPowerup, Gun.Type.Dual) })
            {
                // Special rounds are set to 1 before each pickup, so reading 6 afterwards shows
                // the pickup refilled them as well as switching the gun.
                Player.alternateAmmo = 1;
                Take(gun.Item1);
                Assert.Equal(gun.Item2, Player.gunType);
                Assert.Equal(6, Player.alternateAmmo);
            }
        }
    }

    [Fact]
    public void Waves_ShootersFromLevelTwo_CiviliansUncounted_NoNextWaveWhilePaused()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            void Clear()
            {
                foreach (GameObject e in Tagged("Enemy")) e.GetComponent<BlockController>().Kill();
                p.Wait(0.1f);
            }
            // Unity's bool conversion counts only the enemies that carry a ShooterBlock.
            int Shooters() { return Tagged("Enemy").Count(e => e.GetComponent<ShooterBlock>()); }
            Clear();
            // The next wave appears within two seconds of a clear.
            p.Wait(2f);
            // New spawns start with their normal idle waits, so they are frozen again.
            Freeze();
            Assert.Equal(0, Shooters());
            Clear();
            // Clearing raises enemyLevel at once, before the next wave spawns.
            Assert.Equal(2, EnemyManager.i.enemyLevel);
            GM.Pause();
            // Three paused seconds spawn nothing, which is longer than the two seconds that bring
            // a wave when unpaused.
            p.Wait(3f);
            Assert.Empty(Tagged("Enemy"));
            GM.Resume();
            p.Wait(2.1f);
            Freeze();
            // After resume, the level-two wave has 8 enemies, one of them a shooter; the next wave
            // has 10 with two shooters.
            Assert.Equal(8, Tagged("Enemy").Count);
            Assert.Equal(1, Shooters());
            Clear();
            p.Wait(2.1f);
            Assert.Equal(10, Tagged("Enemy").Count);
            Assert.Equal(2, Shooters());
            Assert.Equal(10, EnemyManager.i.numEnemies);
            // The enemy count of 10 leaves out the 8 civilians.
            Assert.Equal(8, Tagged("Civilian").Count);
        }
    }

    [Fact]
    public void Prices_OnlyListedLockedItemsAreForSale_EqualCoinsAreEnough_PurchaseUnlocksAndCharges()
    {
        // The prefs line uses '|' for tabs, which Play swaps in: it sets an int named numCoins to
        // 40.
        using (Play p = new Play(prefs: "int|numCoins|40\n"))
        {
            p.Boot();
            PriceManager pm = PriceManager.i;
            // killer is listed and locked, so it is for sale; an unlisted name is not for sale and
            // costs 0.
            Assert.True(pm.Purchaseable("killer"));
            Assert.False(pm.Purchaseable("unknown"));
            Assert.Equal(0, pm.GetCost("unknown"));
            Assert.Equal(60, pm.GetCost("courtyard"));
            // On the character list, D moves to the second entry, killer, and Space buys it with
            // exactly the 40 coins held.
            p.Run("tap StartGame", "press D", "press Space");
            Assert.True(GM.IsUnlocked("killer"));
            Assert.Equal(0, GM.numCoins);
            Assert.Equal(40, GM.coinsSpent);
            // Once unlocked, killer is no longer for sale.
            Assert.False(pm.Purchaseable("killer"));
            // Rebuilding the host from the same prefs file shows that the unlock and the spent
            // coins were saved, while courtyard stays locked.
            p.Build();
            p.Boot();
            Assert.True(GM.IsUnlocked("killer"));
            Assert.False(GM.IsUnlocked("courtyard"));
            Assert.Equal(0, GM.numCoins);
        }
    }

    [Fact]
    public void Store_CapsPricesAtTheCoinsHeld_UnaffordableTakeFlashesRed_LifespanEndsIt()
    {
        using (Play p = new Play(prefs: "int|numCoins|30\n"))
        {
            p.Boot().Start();
            Freeze();
            // Existing store tiles and powerups are removed, so only the new store's items are
            // counted.
            foreach (GameObject g in Tagged("StoreTile").Concat(Tagged("Powerup"))) Object.Destroy(g);
            p.Wait(0.05f);
            PowerupManager.i.SpawnStore(new Vector3(0, 0, -20));
            p.Wait(0.05f);
            Store s = Tagged("StoreTile").Single().GetComponent<Store>();
            // The offset is turned by the store's rotation, so it is measured in the store's own
            // frame.
            s.transform.position = Player.blockGeo.position - s.transform.rotation * new Vector3(-1.5f, 0.5f, -1.5f);
            p.Wait(0.1f);
            // With 30 coins held, the dearest slot's price is capped at 30.
            Assert.Equal(new[] { "5", "15", "30" }, s.slotTexts.Select(t => t.text));
            GM.AddCoin(-20);                           // spent meanwhile: the dearest slot is out of reach
            p.Wait(0.4f);
            Powerup dear = Tagged("Powerup").Select(g => g.GetComponent<Powerup>()).Single(u => u.price == 30);
            // Puts the player on the 30-coin item, which 10 coins can no longer pay for.
            Player.transform.position = new Vector3(dear.transform.position.x - 0.5f, 0, dear.transform.position.z + 0.5f);
            p.Wait(0.05f);
            // No coins are taken: the store text turns red and grows, and the slots empty.
            Assert.Equal(10, GM.numCoins);
            Assert.Equal(1f, s.textMesh.color.r);
            Assert.Equal(0f, s.textMesh.color.g);
            Assert.True(s.textMesh.transform.localScale.x > 1.5f);
            Assert.Empty(Tagged("Powerup"));
            // Stepping off and back on restocks the slots.
            Player.transform.position += Vector3.up * 20;
            p.Wait(0.05f);
            Player.transform.position -= Vector3.up * 20;
            p.Wait(0.05f);                              // 10 coins: every slot from the cheap pool at the cheap price
            Assert.Equal(new[] { "5", "5", "5" }, s.slotTexts.Select(t => t.text));
            Assert.All(Tagged("Powerup"), g => Assert.Contains(g.GetComponent<Powerup>().type, new[] { PT.Ammo, PT.Speed }));
            Player.transform.position += Vector3.up * 20;
            // After the player leaves, the store still stands 29 s later and is gone within 3.5 s
            // more.
            p.Wait(29f);
            Assert.True(s);
            Assert.True(p.Until(() => !s, 3.5f));
        }
    }

    [Fact]
    public void Headlines_ScoreByKillsAndGameState_AmmoByCount_TwitterBySetting_NullClears()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            NewsTextScroll ns = GM.textScroll;
            // All three headline lists are set to the one type, so the next headline is of that
            // type in any game state.
            string Next(HT type)
            {
                ns.startHeadlineTypes = ns.gameHeadlineTypes = ns.endHeadlineTypes = new[] { type };
                ns.SendHeadline("-", 0.01f);
                p.Wait(0.05f);
                return p.Ticker;
            }
            // Before the first kill, the score headline shows the count as a number. After
            // activation, 1 and 2 are spelled out, 5 stays a number and 0 gets its own line.
            Assert.Equal("Shooter derezzed 0 in gruesome tally!", Next(HT.Score));
            Player.ammo = 6;
            // Ammo headlines follow the count: 6 is full, 3 still going, 2 running out and 0 out.
            Assert.Equal("Shooter appears fully stocked!", Next(HT.Ammo));
            Player.ammo = 3;
            Assert.Equal("Shooter doesn't appear to be slowing down!", Next(HT.Ammo));
            Player.ammo = 2;
            Assert.Equal("Shooter running out of ammo!", Next(HT.Ammo));
            Player.ammo = 0;
            Assert.Equal("Shooter out of ammo!", Next(HT.Ammo));
            // While hashtagAppropriation is on, Twitter headlines come from two fixed lines; once
            // it is off, a placeholder line is shown.
            Assert.Contains(Next(HT.Twitter), new[] { "Join the discussion! #BlockLivesMatter!", "Tweet your thoughts to #BlockLivesMatter!" });
            GM.hashtagAppropriation = false;
            Assert.Equal("Robin please add headline", Next(HT.Twitter));
            // A Null headline empties the ticker.
            Assert.Equal("", Next(HT.Null));
            p.Activate();
            Assert.Equal("One derezzed by crazed shooter!", Next(HT.Score));
            GM.numberOfKills = 2;
            Assert.Equal("Two derezzed in shooting. Shooter still on the loose!", Next(HT.Score));
            GM.numberOfKills = 5;
            Assert.Equal("5 derezzed in mass shooting!", Next(HT.Score));
            GM.numberOfKills = 0;
            Assert.Equal("No casualties, but shooter still at large!", Next(HT.Score));
        }
    }

    [Fact]
    public void CameraZone_SnapsToTheQuadrantTheCameraFaces_KeepsAParallelAxis_RestoresOnExit()
    {
        FrameLoop.Reset();
        try
        {
            // A bare HUD and camera are made here, with no level.
            HUDManager hud = new GameObject("HUD").AddComponent<HUDManager>();
            hud.gameCam = new GameObject("Camera").AddComponent<CameraBehavior>();
            SetCameraRotation zone = new GameObject("Zone").AddComponent<SetCameraRotation>();
            // Tilts the camera 40 degrees down at the given yaw, sends the zone its trigger
            // message with no collider, and returns the angle the zone chose.
            int Enter(float yaw)
            {
                hud.gameCam.transform.rotation = Quaternion.Euler(40, yaw, 0);
                zone.gameObject.SendMessage("OnTriggerEnter");
                return zone.rotationAngle;
            }
            zone.snapToNearestQuadrant = true;
            // With snapping on, the angle is picked by the horizontal axis the camera faces.
            Assert.Equal(180, Enter(80));               // facing +x
            Assert.Equal(0, Enter(-100));               // -x
            Assert.Equal(270, Enter(20));               // +z
            Assert.Equal(90, Enter(170));               // -z
            zone.snapToNearestQuadrant = false;
            // With keep-parallel on, the angle changes only when the camera faces along the zone's
            // own axis.
            zone.keepParallelQuadrant = true;
            zone.rotationAngle = 0;
            Assert.Equal(180, Enter(90));               // same axis: the side the camera faces
            Assert.Equal(180, Enter(0));                // other axis: kept
            zone.rotationAngle = 90;
            // At 90 the zone's axis is z, the one the camera faces at yaw 0, so the angle flips to
            // 270.
            Assert.Equal(270, Enter(0));
            zone.gameObject.SendMessage("OnTriggerExit");
            // Exit leaves the angle at 0 here, not at the 90 set before the last enter.
            Assert.Equal(0, zone.rotationAngle);
        }
        finally { FrameLoop.Reset(); }
    }

    [Fact]
    public void Tweaser_EveryCurveGoesFrom0To1_ClampsOutside_InOutMeetsAtHalf_BackOvershoots_RandomCoversAll()
    {
        foreach (Tweaser.EaseType t in System.Enum.GetValues(typeof(Tweaser.EaseType)))
        {
            // Elastic curves are checked to two places and the rest to four.
            int digits = t.ToString().Contains("Elastic") ? 2 : 4;
            Assert.Equal(0f, Tweaser.ease(0f, t), digits);
            Assert.Equal(1f, Tweaser.ease(1f, t), digits);
            // Inputs below 0 and above 1 give the values at 0 and 1.
            Assert.Equal(Tweaser.ease(0f, t), Tweaser.ease(-3f, t));
            Assert.Equal(Tweaser.ease(1f, t), Tweaser.ease(4f, t));
            if (t.ToString().StartsWith("EaseInOut")) Assert.Equal(0.5f, Tweaser.ease(0.5f, t), 4);
        }
        // Back curves leave the 0 to 1 range: ease-in dips below 0 early, and ease-out rises above
        // 1 late.
        Assert.True(Tweaser.easeInBack(0.3f) < 0f);
        Assert.True(Tweaser.easeOutBack(0.7f) > 1f);
        // Out-quad is 1-(1-t)^2, so at 0.5 it gives 1-0.25 = 0.75.
        Assert.Equal(0.75f, Tweaser.easeOutQuad(0.5f), 4);
        // An ease type outside the enum returns the input as it is, unclamped.
        Assert.Equal(7f, Tweaser.ease(7f, (Tweaser.EaseType)99));
        // A fixed seed makes the 3000 draws the same on each run, and every enum value must come
        // up.
        UnityEngine.Random.InitState(3);
        HashSet<Tweaser.EaseType> seen = new HashSet<Tweaser.EaseType>();
        for (int n = 0; n < 3000; n++) seen.Add(Tweaser.randomEaseType());
        Assert.Equal(System.Enum.GetValues(typeof(Tweaser.EaseType)).Length, seen.Count);
    }

    [Fact]
    public void Enemies_AfterTheFirstKill_FollowersChase_AvoidersFlee_ShootersBackOffAndFire()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            // Moves every enemy and civilian out to z 40, each at its own x, so none is near the
            // player or on top of another.
            int away = 40;
            foreach (GameObject g in Tagged("Enemy").Concat(Tagged("Civilian"))) g.transform.position = new Vector3(away++, 0, 40);
            p.Wait(0.6f);
            Vector3 home = Player.transform.position;
            float Distance(BlockController b) { return (b.transform.position - home).magnitude; }
            BlockController Spawn(Transform prefab, Vector3 at)
            {
                Transform t = Object.Instantiate(prefab, at, Quaternion.identity);
                t.parent = GM.transform;
                return t.GetComponent<BlockController>();
            }
            // Way(-1,0) is the cell step a stick pushed left gives, so the follower starts five
            // cells to the player's left as the camera sees it.
            BlockController f = Spawn(GM.enemies[0], home + 5 * Way(-1, 0));
            p.Wait(3.6f);
            // After 3.6 s the follower has closed in from 5 to under 4.1.
            Assert.True(Distance(f) < 4.1f);
            // Each tested block is moved far away before the next one spawns.
            f.transform.position = new Vector3(50, 0, 50);
            BlockController a = Spawn(GM.enemies[1], home + 3 * Way(-1, 0));
            p.Wait(4f);
            // The avoider starts 3 away and ends more than 3.5 away.
            Assert.True(Distance(a) > 3.5f);
            a.transform.position = new Vector3(60, 0, 60);
            int shots = GM.numberOfShotsFired;
            BlockController s = Spawn(GM.shooter, home + new Vector3(0, 0, -4));   // its gun faces +z, at the player
            p.Wait(2.7f);
            // The shooter fires within 2.7 s and then backs off past 4.5.
            Assert.True(GM.numberOfShotsFired > shots);
            p.Wait(2f);
            Assert.True(Distance(s) > 4.5f);
        }
    }

    [Fact]
    public void KillerBlock_TapJumpsInPlace_TapWhileRollingDashes_DashCoolsOffSoTheNextTapFires()
    {
        // The prefs unlock killer, so Start(1) plays as it.
        using (Play p = new Play(prefs: "int|killer|1\n"))
        {
            p.Boot().Start(1);
            Freeze();
            Assert.True(Player.isKiller);
            Vector3 at = Player.transform.position;
            // Space with no stick held jumps: the block rises above 1.5 and lands where it
            // started.
            p.Run("press Space");
            p.Wait(0.5f);
            Assert.Equal(BlockController.State.Jumping, Player.state);
            Assert.True(Player.transform.position.y > 1.5f);
            Assert.True(p.Until(() => Player.state == BlockController.State.Idle, 2f));
            Assert.Equal(at, Player.transform.position);
            p.Wait(1.1f);                               // the dash needs a second of rolling or standing since the last
            // Holding D makes the block roll.
            FrameLoop.PressKey("D");
            p.Wait(0.1f);
            // Space while rolling dashes, shown as Recoiling, and spends no round.
            p.Run("press Space");
            p.Wait(0.05f);
            Assert.Equal(BlockController.State.Recoiling, Player.state);
            Assert.Equal(6, Player.ammo);
            p.Wait(0.3f);
            p.Run("press Space");                      // within the cool-off: a shot instead
            FrameLoop.ReleaseKey("D");
            p.Wait(0.1f);
            Assert.Equal(5, Player.ammo);
            Assert.True(p.Until(() => Player.state == BlockController.State.Idle, 2f));
            p.Run("press Space");                      // let go in the air, a new tap near the ground dashes
            Assert.True(p.Until(() => Player.transform.position.y > 1.5f, 1f));
            Assert.True(p.Until(() => Player.transform.position.y <= 1f, 1f));
            // D and Space go in one press command, a tap while rolling once the block has landed.
            p.Run("press D+Space");
            p.Wait(0.05f);
            Assert.Equal(BlockController.State.Recoiling, Player.state);
        }
    }

    [Fact]
    public void ScoreServerDown_ScoreStillKeptOnThisMachine_FailureLogged()
    {
        // The score server points at a free port with no listener, so sending the score fails.
        using (Play p = new Play(server: "http://127.0.0.1:" + FreePort() + "/scores"))
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            Player.Kill();
            // Passing network as true counts real time, because the failed send is logged while
            // real time passes rather than game frames.
            Assert.True(p.Until(() => p.Log.Contains("Score not sent: "), 10f, true));
            // The local scores file still holds the game with its one kill.
            Assert.Contains("\tscore=1\t", File.ReadAllText(p.Scores));
            Assert.DoesNotContain("Score sent", p.Log);
        }
    }

    [Fact]
    public void MenuTask_ResetGameDuringPlay_StartsTheWavesAgainAsANewGame()
    {
        using (Play p = new Play())
        {
            p.Boot().Start();
            Freeze();
            p.Activate();
            // Clearing the first wave raises enemyLevel to 1.
            foreach (GameObject e in Tagged("Enemy")) e.GetComponent<BlockController>().Kill();
            p.Wait(0.1f);
            Assert.Equal(1, EnemyManager.i.enemyLevel);
            // Escape opens the menu and ResetGame starts a new game: the level goes back to 0 with
            // its 4 enemies, startedGames becomes 2, and a player is still present.
            p.Run("press Escape", "tap ResetGame");
            Assert.True(p.Until(() => p.State == "Active", 1f));
            Assert.Equal(0, EnemyManager.i.enemyLevel);
            Assert.Equal(4, EnemyManager.i.numEnemies);
            Assert.Equal(2, GM.startedGames);
            Assert.NotNull(Player);
        }
    }

    [Fact]
    public void EffectScripts_ChannelSwitchAnimatesTheFilterAndRestoresIt_ChannelDisplayHides_BlinkRotateLightEvents()
    {
        using (Play p = new Play())
        {
            p.Boot();
            // Waits past the splash into the menu before watching the channel effect.
            p.Wait(1.5f);
            VideoPostProcess filter = GameObject.FindWithTag("UICamera").GetComponent<VideoPostProcess>();
            // The filter's aberration before any switch, kept to compare against afterwards.
            float aberration = filter.chromaticAberration;
            GameObject channel = Camera.main.GetComponentsInChildren<Effect_CamSwitchChannel>(true).Single().gameObject;
            Assert.False(channel.activeSelf);
            // Starting the first level gives the camera a new target. The switch raises the
            // aberration to near 1, hides the channel object again and puts the aberration back.
            p.Run("tap StartGame", "press Space", "press Space");   // the camera's new target switches the channel
            Assert.True(p.Until(() => filter.chromaticAberration > 0.99f, 1f));
            Assert.True(p.Until(() => !channel.activeSelf, 2f));
            Assert.Equal(aberration, filter.chromaticAberration);

            // Finds the one child of newsOverlay with a ChannelDisplay; Single(c => c) uses
            // Unity's bool conversion to pass over children without one.
            ChannelDisplay display = HUDManager.i.newsOverlay.transform.Cast<Transform>().Select(t => t.GetComponent<ChannelDisplay>()).Single(c => c);
            Assert.False(display.gameObject.activeSelf);
            // The display shows its text for about two seconds: it is up at 1.9 s and hidden by
            // 2.1 s.
            display.DisplayChannel("CH 5");
            Assert.True(display.gameObject.activeSelf);
            Assert.Equal("CH 5", display.GetComponent<TMPro.TextMeshPro>().text);
            p.Wait(1.9f);
            Assert.True(display.gameObject.activeSelf);
            p.Wait(0.2f);
            Assert.False(display.gameObject.activeSelf);

            p.Run("tap RecordButton");
            Renderer rec = RecordManager.i.recText.GetComponent<Renderer>();
            bool[] seen = new bool[3];
            // The record text is sampled every half second and must flip between one sample and
            // the next.
            for (int n = 0; n < 3; n++) { p.Wait(0.5f); seen[n] = rec.enabled; }
            Assert.NotEqual(seen[0], seen[1]);
            Assert.NotEqual(seen[1], seen[2]);

            Transform sat = One("Satellite").transform;
            Vector3 centre = One("Center").transform.position;
            Vector3 r0 = sat.position - centre;
            // In 3 s the satellite keeps its distance and height from the centre and turns 30
            // degrees about it, 10 degrees a second.
            p.Wait(3f);
            Vector3 r1 = sat.position - centre;
            Assert.Equal(r0.magnitude, r1.magnitude, 3);
            Assert.Equal(r0.y, r1.y, 3);
            r0.y = r1.y = 0;
            Assert.Equal(30f, Mathf.Acos(Vector3.Dot(r0.normalized, r1.normalized)) * Mathf.Rad2Deg, 1);

            EffectsManager camFx = Camera.main.GetComponent<EffectsManager>();
            Light light = One("FX Action2").GetComponent<Light>();
            Assert.False(light.enabled);
            // PlayEvent and StopEvent for Action2 switch its light on and off.
            camFx.PlayEvent(EffectsManager.FXEvent.Action2);
            Assert.True(light.enabled);
            camFx.StopEvent(EffectsManager.FXEvent.Action2);
            Assert.False(light.enabled);

            GameObject flash = new GameObject("Flash");  // faded, deactivated and gone, then enabled again: as new
            flash.SetActive(false);
            Light glow = flash.AddComponent<Light>();
            glow.intensity = 2f;
            ParticleSystem sparks = flash.AddComponent<ParticleSystem>();
            sparks.emissionRate = 10f;
            Effect effect = flash.AddComponent<Effect>();
            effect.disableTime = 0.5f;
            flash.SetActive(true);
            // Fade, then Deactivate with disableTime 0.5, turns the object off within a second.
            effect.Fade();
            effect.Deactivate();
            Assert.True(p.Until(() => !flash.activeSelf, 1f));
            // Turned on again, the object keeps its first light intensity and emission rate and
            // stays on.
            flash.SetActive(true);
            p.Wait(1f);
            Assert.True(flash.activeSelf);
            Assert.Equal(2f, glow.intensity);
            Assert.Equal(10f, sparks.emissionRate);
        }
    }

    [Fact]
    public void MenuTap_AScriptErrorIsLoggedAndThePlayGoesOn_ResetGameBeforeAnyLevel()
    {
        using (Play p = new Play())
        {
            p.Boot();
            EnemyManager.i = null;                      // as in a fresh run: no level has been spawned yet
            Assert.True(p.Run("tap ResetGame"));        // Initialize needs the level's EnemyManager: Unity logs the error
            // The exception is written to the captured log, and the state stays Initialize.
            Assert.Contains("Error: System.NullReferenceException", p.Log);
            Assert.Equal("Initialize", p.State);
            // Later commands still run.
            Assert.True(p.Run("wait 0.5"));
        }
    }
}
