/*
 * Builds the whole scene in one call. Physics layer rules come first, then the cameras, HUD and
 * effect templates, then the GameMaster object with its states and managers, which is activated
 * last. The helpers make every root inactive and give every child its parent's layer, so nothing
 * wakes until a root is switched on or made a template. Static fields carry built pieces between
 * the partial class's builders, such as the main camera, HUD ticker and digit sprites, which is
 * why the order of calls in Build matters.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using FX = EffectsManager.FXEvent;

// The scene, built in code as the editor would hold it: objects, components, inspector values and prefabs.
public static partial class Scene
{
    // Walls (9) and the player (12) are what the scripts raycast against as (1<<9)|(1<<12).
    // Zones (the store, camera zones) touch only the player; projectiles pass through pickups.
    public const int ProjectileLayer = 8, WallLayer = 9, BlockLayer = 10, PowerupLayer = 11, PlayerLayer = 12, ZoneLayer = 13;

    /// <summary>
    /// Eleven blank sprites shared by every cost display in the mode select panels.
    /// </summary>
    static Sprite[] digits;
    /// <summary>
    /// Set by Cameras and read when the GameMaster and HUD manager are wired, so Cameras must run
    /// first.
    /// </summary>
    static Camera mainCam;

    // Builds everything under inactive roots, then activates the scene objects so Awake sees the values.
    public static void Build(string scoreFile, string serverUrl, bool debug)
    {
        // The zone layer ignores all 32 layers except the player's, including itself.
        for (int n = 0; n < 32; n++)
            if (n != PlayerLayer) Physics.IgnoreLayerCollision(ZoneLayer, n);
        Physics.IgnoreLayerCollision(ProjectileLayer, PowerupLayer);
        digits = new Sprite[11];
        for (int n = 0; n < digits.Length; n++) digits[n] = new Sprite();

        // Cameras and Hud set the fields that the managers below read. Effects must come before
        // Block and States, whose templates use its effects and guns.
        GameObject cams = Cameras();
        GameObject hud = Hud();
        Effects();
        cams.SetActive(true);
        hud.SetActive(true);

        GameObject gmObj = Root("GameMaster");
        GameMaster gm = gmObj.AddComponent<GameMaster>();
        gm.debug = debug;
        gm.timeScale = 1f;
        gm.gameCam = mainCam.transform;
        // There are two enemy types, a shooter and a civilian; the civilian reuses AvoiderBlock
        // under another tag.
        gm.enemies = new Transform[] { Block<FollowerBlock>("Follower", "Enemy").transform, Block<AvoiderBlock>("Avoider", "Enemy").transform };
        gm.shooter = Block<ShooterBlock>("Shooter", "Enemy").transform;
        gm.civilian = Block<AvoiderBlock>("Civilian", "Civilian").transform;
        States(gm);

        AdManager ad = gmObj.AddComponent<AdManager>();
        ad.adScreen = AdScreen().transform;
        ad.timeUntilAdDisplayed = 30f;

        gmObj.AddComponent<AudioSource>().playOnAwake = false;
        AudioManager audio = gmObj.AddComponent<AudioManager>();
        audio.BGMusic = new AudioClip[] { new AudioClip() };
        audio.masterVolume = 1f;

        gmObj.AddComponent<InputManager>();
        Powerups(gmObj.AddComponent<PowerupManager>());

        PriceManager prices = gmObj.AddComponent<PriceManager>();
        // These ids match the unlockable ids of the Killer character and the Courtyard level in
        // mode select, priced 40 and 60.
        prices.ids = new string[] { "killer", "courtyard" };
        prices.costs = new int[] { 40, 60 };

        DataManager data = gmObj.AddComponent<DataManager>();
        data.scoreFile = scoreFile;
        data.scoreServerUrl = serverUrl;

        gmObj.AddComponent<TouchController>();
        HUDManager hm = gmObj.AddComponent<HUDManager>();
        hm.newsOverlay = overlay;
        hm.textScrollTMPro = ticker;
        hm.gameCam = mainCam.GetComponent<CameraBehavior>();
        // Activated last, so every component on the GameMaster has its values before it wakes.
        gmObj.SetActive(true);
    }

    static void States(GameMaster gm)
    {
        // Each state is a plain object holding its screens; building ModeSelect here also builds
        // the player and level templates.
        gm.S_GameMasterPreInitialize = new GameMasterStatePreInitialize { menu = TextScreen("BootScreen", "Loading"), preInitializeTime = 0.5f };
        gm.S_GameMasterSplash = new GameMasterStateSplash { splashScreens = new GameObject[] { Splash("Splash1", "Presented by the block collective"), Splash("Splash2", "Live from the grid") }, screenTime = 1f, autoExitTime = 3f, tapToExit = true };
        gm.S_GameMasterMainMenu = new GameMasterStateMainMenu { menuScreen = MainMenu() };
        gm.S_GameMasterSubMenu = new GameMasterStateSubMenu { availableMenus = new GameObject[] { Settings(), Credits(), Controls() } };
        gm.S_GameMasterModeSelect = new GameMasterStateModeSelect { modeSelectMenu = ModeSelect() };
        gm.S_GameMasterInitialize = new GameMasterStateInitialize { loadScreen = TextScreen("LoadScreen", "Loading"), spawnOnExit = new GameObject[0] };
        gm.S_GameMasterPreGame = new GameMasterStatePreGame();
        gm.S_GameMasterActive = new GameMasterStateActive();
        gm.S_GameMasterPostGame = new GameMasterStatePostGame();
        gm.S_GameMasterScoreMenu = new GameMasterStateScoreMenu { scoreMenuPrefab = ScoreScreen() };
        gm.S_GameMasterEditRecording = new GameMasterStateEditRecording();
        gm.S_GameMasterShowAd = new GameMasterStateShowAd();
        gm.S_GameMasterPaused = new GameMasterStatePaused();
    }

    static GameObject Cameras()
    {
        GameObject root = Root("Cameras");
        GameObject cam = Child(root, "Main Camera", 10, 8, 0, "MainCamera");
        mainCam = cam.AddComponent<Camera>();
        mainCam.fieldOfView = 60f;
        CameraBehavior cb = cam.AddComponent<CameraBehavior>();
        cb.followDamp = 3f;
        cb.lookDamp = 4f;
        cb.rotateDamp = 1f;
        cb.offset = new Vector3(1f, 1.5f, 0f);
        cb.distance = 14f;
        cb.controlEnabled = true;
        cb.favorGroup = 0.2f;
        cb.focusTimeRange = new Vector2(0.5f, 1.5f);
        cb.zoomTimeRange = new Vector2(1f, 2f);
        cb.farDistance = 20f; cb.midDistance = 10f; cb.closeDistance = 5f;
        cb.farZoom = 60f; cb.midZoom = 50f; cb.closeZoom = 40f;
        cam.AddComponent<DepthOfField>();
        cam.AddComponent<UltimateBloom>();
        cam.AddComponent<PostProcess>().focalDepth = 14f;
        // Action1 is the event that new targets, resets and menus play on the camera: it switches the channel.
        SwitchChannel(Fx(cam, false, FX.Action1, FX.Action2, FX.Action3, FX.Select3, FX.Powerup1).GetComponentInChildren<EffectsScript>().gameObject);

        GameObject ui = Child(root, "UI Camera", 0, 0, -10, "UICamera");
        ui.AddComponent<Camera>();
        ui.AddComponent<NoiseAndScratches>();
        ui.AddComponent<VignetteAndChromaticAberration>();
        ui.AddComponent<VideoPostProcess>();
        return root;
    }

    // An EffectsManager with one child per event: an EffectsScript with a sound, a light or particles.
    // Only gameplay sounds pause with the game; the scripts play these sounds themselves.
    static EffectsManager Fx(GameObject go, bool gameplay, params FX[] events)
    {
        // Effect children alternate: even positions get particles and odd ones a light. For
        // Action1, Action2, Action3 and Jump, the first and third get particles.
        EffectsManager m = go.AddComponent<EffectsManager>();
        int n = 0;
        foreach (FX e in events)
        {
            GameObject c = Child(go, "FX " + e);
            c.AddComponent<EffectsScript>().fxEvent = e;
            c.AddComponent<AudioSource>().playOnAwake = false;
            c.AddComponent<AudioEffect>().pauseable = gameplay;
            if (n++ % 2 == 0) c.AddComponent<ParticleSystem>();
            else c.AddComponent<Light>();
        }
        return m;
    }

    // Helpers
    static GameObject Root(string name, string tag = null, int layer = 0)
    {
        GameObject go = new GameObject(name);
        // Roots start inactive so that adding components and values does not wake them. A null tag
        // leaves the default tag, and the layer defaults to 0.
        go.SetActive(false);
        if (tag != null) go.tag = tag;
        go.layer = layer;
        return go;
    }

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0, string tag = null)
    {
        GameObject go = new GameObject(name);
        // Passing false makes the position below local to the parent. The child takes its parent's
        // layer, so callers that need another layer set it afterwards.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.layer = parent.layer;
        if (tag != null) go.tag = tag;
        return go;
    }

    // The finished tree becomes a template outside the scene, active so that its copies wake.
    static GameObject Prefab(GameObject root)
    {
        // The tree is registered as a template first and only then made active.
        FrameLoop.MakePrefab(root);
        root.SetActive(true);
        return root;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.center = center;
        c.size = size;
        // Most boxes here are triggers; only walls pass false.
        c.isTrigger = trigger;
        return c;
    }

    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
}
