/*
 * Builds the gameplay templates in dependency order. Effects come first, because the explosion,
 * jump puff and death effect are wired into the projectile, blocks and player; the projectile
 * follows, since every gun gets it; then comes one gun model per entry of gunTypes. Blocks, the
 * player, powerups with the store, and levels are then built from these stored references, each
 * assembled under an inactive root and handed to Prefab. The static fields hold the finished
 * templates for the later builders, so Effects must run before any of them.
 */
using UnityEngine;
using FX = EffectsManager.FXEvent;
using PT = Powerup.PowerupType;

// Prefabs of the play: blocks, guns, projectile, effects, powerups, store and levels.
public static partial class Scene
{
    static Transform explosion, spark, jumpPuff, playerDeath, projectile, collect, timeUp;
    static GameObject confetti, splat;
    static Transform[] guns;
    /// <summary>
    /// Parallel to guns: guns[n] is the model for gunTypes[n], and the two arrays go to the
    /// player's GunManager as a pair. Index 0, Regular, is also the shooter's only model.
    /// </summary>
    static Gun.Type[] gunTypes = { Gun.Type.Regular, Gun.Type.Trident, Gun.Type.Quad, Gun.Type.Grenade, Gun.Type.Nuke, Gun.Type.Dual };

    static void Effects()
    {
        // The explosion carries a light, fades, raises Hit1 on the camera and shakes in world
        // space within a radius; its sound child pauses with the game.
        GameObject e = EffectObj("Explosion", 1f, true);
        e.AddComponent<Light>().intensity = 2f;
        e.GetComponent<Effect>().fade = true;
        e.GetComponent<Effect>().fadeSpeed = 2f;
        e.AddComponent<CamEffect>().fxEvent = FX.Hit1;
        ShakeChild(e, 1f, false);
        GameObject snd = Child(e, "Sound");
        snd.AddComponent<AudioSource>();
        snd.AddComponent<AudioEffect>().pauseable = true;
        explosion = Prefab(e).transform;
        spark = Prefab(EffectObj("Spark", 0.5f, true)).transform;
        jumpPuff = Prefab(EffectObj("JumpPuff", 0.5f, true)).transform;
        confetti = Prefab(EffectObj("Confetti", 2f, true));
        splat = Prefab(EffectObj("CivilianSplat", 2f, true));
        GameObject c = EffectObj("CollectEffect", 0.5f, false);
        c.AddComponent<Light>();
        c.AddComponent<AudioSource>();
        c.AddComponent<AudioEffect>().pauseable = true;
        collect = Prefab(c).transform;
        timeUp = Prefab(EffectObj("TimeUpEffect", 0.5f, true)).transform;

        // Player death eases time toward 0.3, shakes the screen and spawns an explosion as debris,
        // so the explosion must already be built.
        GameObject d = EffectObj("PlayerDeath", 1.5f, true);
        d.AddComponent<TimeRamp>().wantedTime = 0.3f;
        d.AddComponent<CamEffect>().fxEvent = FX.Death;
        ShakeChild(d, 3f, true);
        SpawnPrefab sp = Child(d, "Debris").AddComponent<SpawnPrefab>();
        sp.prefab = explosion;
        sp.parentTo = SpawnPrefab.ParentType.Flat;
        playerDeath = Prefab(d).transform;

        GameObject p = Root("Projectile", "Projectile", ProjectileLayer);
        Projectile pr = p.AddComponent<Projectile>();
        pr.speed = ProjectileForce;
        // Two of the three impact effects are sparks and the third is an explosion.
        pr.explosions = new Transform[] { spark, spark, explosion };
        p.AddComponent<Rigidbody>();
        Box(p, Vector3.zero, Vector3.one * 0.3f, true);
        GameObject trail = Child(p, "Trail");
        trail.AddComponent<ParticleSystem>();
        Effect te = trail.AddComponent<Effect>();
        te.disableTime = 0.3f;
        te.autoDestroy = true;
        // Stored before the gun loop, because GunObj copies this reference into each gun.
        projectile = Prefab(p).transform;

        guns = new Transform[gunTypes.Length];
        for (int n = 0; n < gunTypes.Length; n++) guns[n] = Prefab(GunObj(null, gunTypes[n])).transform;
    }

    // Projectiles fly about nine cells a second.
    const float ProjectileForce = 450f;

    /// <summary>
    /// Every effect starts on an inactive root, disables itself after time seconds and then
    /// destroys itself. Particles is false only for the collect effect.
    /// </summary>
    static GameObject EffectObj(string name, float time, bool particles)
    {
        GameObject go = Root(name);
        if (particles) go.AddComponent<ParticleSystem>();
        Effect e = go.AddComponent<Effect>();
        e.disable = true;
        e.disableTime = time;
        e.autoDestroy = true;
        return go;
    }

    static void ShakeChild(GameObject parent, float amount, bool screen)
    {
        Shake s = Child(parent, "Shake", 0, 0, 0, "Shake").AddComponent<Shake>();
        s.shake = amount;
        s.screenSpace = screen;
        // Screen-space shakes get radius 0, world shakes a radius of 15 around their source.
        s.radius = screen ? 0f : 15f;
        s.frequency = 10f;
        s.decay = 2f;
        s.autoDestruct = true;
    }

    static void SwitchChannel(GameObject go)
    {
        Effect_CamSwitchChannel c = go.AddComponent<Effect_CamSwitchChannel>();
        c.fadeInTimeRange = new Vector2(0.1f, 0.3f);
        c.fadeOutTimeRange = new Vector2(0.3f, 0.8f);
    }

    // A gun: a chamber with its bullet, and one muzzle per firing direction (a muzzle's up is where it fires).
    static GameObject GunObj(GameObject parent, Gun.Type type)
    {
        // Without a parent the gun is a standalone model template; with one it is mounted on a
        // block's geo.
        GameObject g = parent == null ? Root("Gun " + type) : Child(parent, "Gun " + type);
        Gun gun = g.AddComponent<Gun>();
        gun.type = type;
        gun.projectile = projectile;
        gun.chamberMax = 6;
        GameObject chamber = Child(g, "Chamber", 0, 0.55f, 0);
        GameObject bullet = Child(chamber, "Bullet", 0.2f, 0, 0);
        bullet.AddComponent<Renderer>();
        gun.chamber = chamber.transform;
        gun.bullet = bullet.transform;
        // Muzzle yaws by type: Trident fans three 30 degrees apart, Quad four at right angles,
        // Dual front and back, Nuke eight 45 degrees apart. Regular and Grenade get a single
        // muzzle facing straight ahead.
        float[] yaws = type == Gun.Type.Trident ? new float[] { -30, 0, 30 }
            : type == Gun.Type.Quad ? new float[] { 0, 90, 180, 270 }
            : type == Gun.Type.Dual ? new float[] { 0, 180 }
            : type == Gun.Type.Nuke ? new float[] { 0, 45, 90, 135, 180, 225, 270, 315 }
            : new float[] { 0 };
        // The spawn point and flash arrays share one index per muzzle.
        gun.projectileSpawnPoints = new Transform[yaws.Length];
        gun.muzzleFlashes = new GameObject[yaws.Length];
        for (int n = 0; n < yaws.Length; n++)
        {
            Quaternion yaw = Quaternion.Euler(0, yaws[n], 0);
            GameObject m = Child(g, "Muzzle" + n);
            // Each muzzle sits 0.7 out along its yaw, so at yaw 90 it is at (0.7, 0, 0). Tilting
            // it 90 degrees about x turns its up toward that outward direction, so it fires away
            // from the gun.
            m.transform.localPosition = yaw * V(0, 0, 0.7f);
            m.transform.localRotation = yaw * Quaternion.Euler(90, 0, 0);
            gun.projectileSpawnPoints[n] = m.transform;
            GameObject flash = Child(m, "Flash");
            Effect fe = flash.AddComponent<Effect>();
            fe.disable = true;
            fe.disableTime = 0.1f;
            flash.AddComponent<Light>();
            gun.muzzleFlashes[n] = flash;
        }
        return g;
    }

    // A block: its corner at the transform, its visible cube (and trigger) in the cell beside it.
    static T NewBlock<T>(string name, string tag, int layer, out GameObject geo) where T : BlockController
    {
        GameObject root = Root(name, tag, layer);
        T b = root.AddComponent<T>();
        // Kinematic, so physics does not move the block.
        Rigidbody rb = root.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        // The geo is offset half a cell on x and y and back half a cell on z, which centres its
        // 0.9-wide trigger cube in the cell beside the corner.
        geo = Child(root, "Geo", 0.5f, 0.5f, -0.5f, "Block");
        geo.AddComponent<Renderer>();
        Box(geo, Vector3.zero, Vector3.one * 0.9f, true);
        Fx(root, true, FX.Action1, FX.Action2, FX.Action3, FX.Jump);
        b.blockGeo = geo.transform;
        b.walkEaseType = Tweaser.EaseType.EaseOutQuad;
        b.recoilEaseType = Tweaser.EaseType.EaseOutQuad;
        b.moveSpeed = 2f;
        b.recoilSpeed = 4f;
        b.recoilDistance = 1f;
        b.jumpHeight = 2f;
        b.jumpSpeed = 2f;
        b.fireRate = 1f;
        b.ammo = 6;
        b.health = 1;
        b.deathPrefab = explosion;
        b.jumpEffect = jumpPuff;
        // Moves are blocked by the player, walls and blocks: (1<<12)|(1<<9)|(1<<10) is
        // 4096+512+1024 = 5632. Recoil checks walls and blocks only.
        b.collisionMask = (1 << PlayerLayer) | (1 << WallLayer) | (1 << BlockLayer);
        b.recoilCollision = (1 << WallLayer) | (1 << BlockLayer);
        return b;
    }

    static GameObject Block<T>(string name, string tag) where T : BlockController
    {
        GameObject geo;
        T b = NewBlock<T>(name, tag, BlockLayer, out geo);
        // Type checks tune each enemy kind. The civilian is also an AvoiderBlock, so it gets the
        // same 0.3 wait and avoid distance of 6.
        if (b is FollowerBlock f) f.idleWaitTime = 0.4f;
        if (b is AvoiderBlock a) { a.idleWaitTime = 0.3f; a.avoidDistance = 6f; }
        if (b is ShooterBlock s)
        {
            s.idleWaitTime = 0.5f;
            s.fireRate = 0.5f;
            s.shootTargetMask = 1 << PlayerLayer;
            // The shooter carries one Regular gun on its geo and a gun manager that knows only
            // that type, and its fire rate is half the block default.
            b.gameObject.AddComponent<GunManager>().gunModels = new Transform[] { guns[0] };
            b.GetComponent<GunManager>().gunTypes = new Gun.Type[] { Gun.Type.Regular };
            GunObj(geo, Gun.Type.Regular);
        }
        return Prefab(b.gameObject);
    }

    static GameObject Player(string name, bool killer)
    {
        GameObject geo;
        // Player blocks sit on PlayerLayer and start uncontrollable; only the killer variant can
        // jump and dash.
        PlayerBlock p = NewBlock<PlayerBlock>(name, "Player", PlayerLayer, out geo);
        p.controllable = false;
        p.isKiller = killer;
        p.canJump = killer;
        p.canDash = killer;
        p.dashCooloff = 1f;
        p.moveSpeed = 4f;
        p.recoilSpeed = 5f;
        p.fireRate = 4f;
        p.deathPrefab = playerDeath;
        // The player's mask leaves out the player layer, so it is blocked by walls and blocks
        // only.
        p.collisionMask = (1 << WallLayer) | (1 << BlockLayer);
        p.trail = Child(p.gameObject, "Trail").AddComponent<ParticleSystem>();
        GameObject flash = Child(geo, "MuzzleFlash");
        Effect fe = flash.AddComponent<Effect>();
        fe.disable = true;
        fe.disableTime = 0.1f;
        p.muzzleFlash = flash;
        GunManager gm = p.gameObject.AddComponent<GunManager>();
        // The player gets all six gun models and starts with a Regular gun mounted on its geo.
        gm.gunModels = guns;
        gm.gunTypes = gunTypes;
        gm.currentGun = GunObj(geo, Gun.Type.Regular).GetComponent<Gun>();
        return Prefab(p.gameObject);
    }

    // Store goods never expire (lifetime 0), so a slot is only emptied by the player.
    static Powerup PowerupPrefab(PT type, int amount, string headline, float lifetime = 8f)
    {
        // An 0.8-wide trigger on the powerup layer, which Build makes projectiles ignore.
        GameObject go = Root("Powerup " + type, "Powerup", PowerupLayer);
        Powerup p = go.AddComponent<Powerup>();
        p.type = type;
        p.amount = amount;
        p.headline = headline;
        p.lifetime = lifetime;
        p.rotateSpeed = 0.5f;
        p.playerAttraction = 0.5f;
        p.maxStartDistance = 3f;
        p.powerUpCollectEffect = collect;
        p.powerUpTimeUpEffect = timeUp;
        Box(go, Vector3.zero, Vector3.one * 0.8f, true);
        Child(go, "Geo").AddComponent<Renderer>();
        // Returns the component so that Good can copy its type, amount and headline.
        Prefab(go);
        return p;
    }

    static void Powerups(PowerupManager pm)
    {
        pm.powerupChance = 0.35f;
        pm.ammoChance = 3f; pm.speedChance = 1f; pm.quadChance = 0.5f; pm.tridentChance = 0.5f; pm.grenadeChance = 0.5f;
        pm.nukeChance = 0.2f; pm.coinChance = 4f; pm.dashChance = 1f; pm.dualChance = 0.5f;
        Powerup ammo = PowerupPrefab(PT.Ammo, 6, "Shooter reloads!");
        Powerup speed = PowerupPrefab(PT.Speed, 10, "Shooter picks up the pace!");
        Powerup quad = PowerupPrefab(PT.QuadGun, 6, "Shooter armed with a quad gun!");
        Powerup trident = PowerupPrefab(PT.TridentGun, 6, "Shooter armed with a trident!");
        Powerup grenade = PowerupPrefab(PT.GrenadeGun, 6, "Shooter armed with grenades!");
        Powerup nuke = PowerupPrefab(PT.NukeGun, 6, "Shooter has a nuke!");
        Powerup coin = PowerupPrefab(PT.Coin, 1, "");
        Powerup dash = PowerupPrefab(PT.Dash, 1, "Shooter learns to dash!");
        Powerup dual = PowerupPrefab(PT.DualGun, 6, "Shooter dual wielding!");
        pm.ammoPowerup = ammo.transform; pm.speedPowerup = speed.transform; pm.quadGunPowerup = quad.transform;
        pm.tridentGunPowerup = trident.transform; pm.grenadeGunPowerup = grenade.transform; pm.nukePowerup = nuke.transform;
        pm.coinPowerup = coin.transform; pm.dashPowerup = dash.transform; pm.dualPowerup = dual.transform;
        pm.waveCompleteMin = 3; pm.waveCompleteMax = 6; pm.gunOnWaveComplete = true;
        pm.civilianKillMin = 2; pm.civilianKillMax = 5;
        pm.autoAmmoSupply = true;
        pm.ammoDropTimeRange = new Vector2(5f, 10f);
        pm.confettiExplosion = confetti;
        pm.civilianExplosion = splat;

        // The store sits on ZoneLayer, so its 5 by 1 by 5 trigger, raised half a unit, touches
        // only the player.
        GameObject st = Root("Store", "StoreTile", ZoneLayer);
        Store s = st.AddComponent<Store>();
        s.numTimesCanUse = 3;
        s.lifespan = 30f;
        // Store slots get their own copies with lifetime 0, separate from the drop templates that
        // keep the 8-second default. Prices rise 5, 15 and 30 from slot 1 to slot 3.
        s.slot1 = new Powerup[] { Good(ammo), Good(speed) };
        s.slot2 = new Powerup[] { Good(dash), Good(dual), Good(trident) };
        s.slot3 = new Powerup[] { Good(quad), Good(grenade), Good(nuke) };
        s.slot1Price = 5; s.slot2Price = 15; s.slot3Price = 30;
        s.textMesh = Text(st, "Coins", "0", 0, 2, 0);
        s.canUseText = Text(st, "Uses", "", 0, 2.5f, 0);
        // Price texts stand at z -0.5, 0.5 and 1.5, with x alternating between 0.5 and -0.5.
        s.slotTexts = new TMPro.TextMeshPro[] { Text(st, "Price1", "", 0.5f, 1.2f, -0.5f), Text(st, "Price2", "", -0.5f, 1.2f, 0.5f), Text(st, "Price3", "", 0.5f, 1.2f, 1.5f) };
        GameObject quadGo = Child(st, "Quad", 0, 0.01f, 0.5f);
        quadGo.AddComponent<Renderer>();
        s.quad = quadGo.transform;
        Fx(st, true, FX.Warning1, FX.Death);
        Box(st, V(0, 0.5f, 0), V(5, 1, 5), true);
        pm.storeFront = Prefab(st).transform;
    }

    /// <summary>
    /// Builds a new template rather than reusing the one passed in; only the lifetime differs.
    /// </summary>
    static Powerup Good(Powerup p)
    {
        return PowerupPrefab(p.type, p.amount, p.headline, 0f);
    }

    // A level: the GameMode object with its ticker, enemy manager and spawn areas, walls, a camera zone and a satellite.
    static GameObject Level(string name, bool pillars, Transform player)
    {
        GameObject lv = Root(name, "GameMode");
        NewsTextScroll ns = lv.AddComponent<NewsTextScroll>();
        ns.minHeadlineTime = 4f;
        ns.maxHeadlineTime = 7f;
        ns.startingTimer = 5f;
        ns.startHeadlineTypes = new NewsTextScroll.HeadlineType[] { NewsTextScroll.HeadlineType.StartHeadlines, NewsTextScroll.HeadlineType.OtherNews, NewsTextScroll.HeadlineType.Twitter };
        ns.gameHeadlineTypes = new NewsTextScroll.HeadlineType[] { NewsTextScroll.HeadlineType.Score, NewsTextScroll.HeadlineType.Ammo, NewsTextScroll.HeadlineType.Twitter, NewsTextScroll.HeadlineType.OtherNews };
        ns.endHeadlineTypes = new NewsTextScroll.HeadlineType[] { NewsTextScroll.HeadlineType.EndHeadlines, NewsTextScroll.HeadlineType.Score };
        ns.startingHeadlines = new string[] { "Live: a quiet day on the grid", "Blocks gather downtown for the festival", "Weather: square skies all week" };
        ns.endingHeadlines = new string[] { "Grid mourns its blocks", "Investigators comb the scene", "Questions raised over block safety" };
        ns.otherNewsHeadlines = new string[] { "Markets flat as ever", "Local block wins baking contest", "Traffic: all lanes rolling" };

        EnemyManager em = lv.AddComponent<EnemyManager>();
        // Every level is given the same player template.
        em.playerPrefab = player;
        em.enemySpawners = new EnemySpawner[4];
        for (int n = 0; n < 4; n++)
        {
            // Spawn areas cover four quadrants: n from 0 to 3 gives centres (-4, 4), (4, 4), (-4,
            // -4) and (4, -4) on x and z, each scaled to 6 by 6.
            GameObject a = Child(lv, "SpawnArea" + n, n % 2 == 0 ? -4 : 4, 0, n < 2 ? 4 : -4);
            a.transform.localScale = V(6, 1, 6);
            em.enemySpawners[n] = a.AddComponent<EnemySpawner>();
        }

        // The walls form an 18-unit ring: west and east at x = ±8.5 span z from -9.5 to 8.5, with
        // south at z -8.5 and north at z 7.5. This leaves a floor from x -8 to 8 and z -8 to 7.
        Wall(lv, "WallWest", V(-8.5f, 0.5f, -0.5f), V(1, 1, 18));
        Wall(lv, "WallEast", V(8.5f, 0.5f, -0.5f), V(1, 1, 18));
        Wall(lv, "WallSouth", V(0, 0.5f, -8.5f), V(18, 1, 1));
        Wall(lv, "WallNorth", V(0, 0.5f, 7.5f), V(18, 1, 1));
        // Only Courtyard is built with pillars true, so only it gets the four unit pillars.
        if (pillars)
            foreach (Vector3 c in new Vector3[] { V(-3.5f, 0.5f, 2.5f), V(3.5f, 0.5f, 2.5f), V(-3.5f, 0.5f, -4.5f), V(3.5f, 0.5f, -4.5f) })
                Wall(lv, "Pillar", c, Vector3.one);

        GameObject zone = Child(lv, "CameraZone", 6, 0.5f, 5);
        // Child copied the level's default layer, so the zone layer is set afterwards to keep the
        // zone touching only the player.
        zone.layer = ZoneLayer;
        Box(zone, Vector3.zero, V(4, 1, 4), true);
        SetCameraRotation scr = zone.AddComponent<SetCameraRotation>();
        scr.rotationAngle = 90;
        scr.vertical = 0.6f;
        scr.speed = 1f;

        GameObject center = Child(lv, "Center");
        GameObject sat = Child(lv, "Satellite", 0, 12, 20);
        sat.AddComponent<Renderer>();
        RotateAround ra = sat.AddComponent<RotateAround>();
        // The satellite circles an empty Center at the level origin at speed 10, starting 12 up
        // and 20 out.
        ra.Target = center.transform;
        ra.Speed = 10f;
        return Prefab(lv);
    }

    static void Wall(GameObject level, string name, Vector3 center, Vector3 size)
    {
        // Unlike most boxes here, walls are solid: a unit non-trigger collider scaled by
        // localScale to the wall's size, on WallLayer.
        GameObject w = Child(level, name, center.x, center.y, center.z, "Environment");
        w.layer = WallLayer;
        w.transform.localScale = size;
        w.AddComponent<Renderer>();
        Box(w, Vector3.zero, Vector3.one, false);
    }
}
