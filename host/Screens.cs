/*
 * Builds the HUD and each menu or screen template that the GameMaster states hold. Menus are
 * screens of buttons named after their GameMaster tasks, so a tap on a named object reaches the
 * MenuButton with that task. Hud must run before the GameMaster is wired, because it sets the
 * overlay and ticker that Build hands to the HUD manager. The mode select also builds the player
 * and level templates that its selection lists offer.
 */
using UnityEngine;
using TMPro;
using Task = GameMaster.Task;

// Screens and the HUD: splash, menus, mode select, load, score and ad screens.
public static partial class Scene
{
    /// <summary>
    /// Kept for Build, which gives both to the HUD manager; the ticker's text is also what Show
    /// prints.
    /// </summary>
    static GameObject overlay;
    static TextMeshPro ticker;

    static GameObject Hud()
    {
        GameObject hud = Root("HUD");
        overlay = Child(hud, "NewsOverlay");
        // The news overlay starts hidden, together with its ticker, channel display, feed and
        // pause buttons.
        overlay.SetActive(false);
        ticker = Text(overlay, "Ticker", "", 0, -4, 0);
        Text(overlay, "ChannelDisplay", "CH 3", 6, 4, 0).gameObject.AddComponent<ChannelDisplay>().displayTime = 2f;
        GameObject feed = Child(overlay, "TwitterFeed", 800, -300, 0);
        TextMeshProUGUI ft = feed.AddComponent<TextMeshProUGUI>();
        ft.fontSize = 24f;
        ft.text = "#BlockLivesMatter";
        TwitterFeed tf = feed.AddComponent<TwitterFeed>();
        // The feed starts at x 800, the top of its -800 to 800 scroll bounds, scrolling at speed
        // 120.
        tf.screenBounds = new Vector2(-800f, 800f);
        tf.scrollSpeed = 120f;
        tf.loopOffset = V(40, 0, 0);

        GameObject rec = Child(hud, "RecordButton", 7, 4, 0);
        rec.AddComponent<Renderer>();
        Box(rec, Vector3.zero, Vector3.one, true);
        GameObject recText = Text(rec, "REC", "REC", -1, 0, 0).gameObject;
        recText.AddComponent<Renderer>();
        recText.AddComponent<Blink>().blinkTime = 0.5f;
        // The REC text starts hidden and blinks every 0.5 once shown; the RecordManager is given
        // it.
        recText.SetActive(false);
        rec.AddComponent<RecordManager>().recText = recText;
        Button(overlay, Task.Pause, 7, 2);
        Button(overlay, Task.Resume, 7, 1.4f);
        Text(hud, "Share", "Share", 7, 3, 0);
        // Removing before adding keeps a single Share subscription even when Hud runs again for a
        // new host.
        EasyTouch.On_SimpleTap -= Share;
        EasyTouch.On_SimpleTap += Share;
        return hud;
    }

    static TextMeshPro Text(GameObject parent, string name, string text, float x, float y, float z)
    {
        TextMeshPro t = Child(parent, name, x, y, z).AddComponent<TextMeshPro>();
        t.text = text;
        return t;
    }

    // A plain screen with a line of text.
    static GameObject TextScreen(string name, string text)
    {
        GameObject s = Root(name);
        Text(s, "Text", text, 0, 0, 0);
        return Prefab(s);
    }

    static GameObject Splash(string name, string text)
    {
        GameObject s = Root(name);
        s.AddComponent<GlitchScreen>();
        TweenAnimate ta = s.AddComponent<TweenAnimate>();
        ta.playOnStart = true;
        ta.animationTime = 1f;
        ta.offsetScale = V(0.1f, 0.1f, 0);
        Text(s, "Title", text, 0, 1, 0);
        GameObject press = Text(s, "PressStart", "Press Start", 0, -2, 0).gameObject;
        press.AddComponent<Renderer>();
        press.AddComponent<Blink>().blinkTime = 0.4f;
        return Prefab(s);
    }

    // A screen of buttons named after their tasks, one under the other.
    static GameObject Menu(string name, params Task[] tasks)
    {
        GameObject s = Root(name);
        s.AddComponent<GlitchScreen>();
        // Buttons step down 0.6 from y 3, so the first is at 3, the second at 2.4 and the eighth
        // at -1.2.
        for (int n = 0; n < tasks.Length; n++) Button(s, tasks[n], 0, 3 - n * 0.6f);
        // Not yet a template, so callers can add children, such as MainMenu's music, before
        // calling Prefab.
        return s;
    }

    static void Button(GameObject parent, Task task, float x, float y)
    {
        // Both the object and its label take the task's name, such as StartGame, which is the name
        // a tap command must give.
        GameObject b = Child(parent, task.ToString(), x, y, 0);
        b.AddComponent<Renderer>();
        Box(b, Vector3.zero, V(4, 0.5f, 0.1f), true);
        b.AddComponent<TextMeshPro>().text = task.ToString();
        b.AddComponent<MenuButton>().task = task;
    }

    static GameObject MainMenu()
    {
        GameObject s = Menu("MainMenu", Task.StartGame, Task.SettingsMenu, Task.CreditsScreen, Task.ControlsScreen, Task.ResetGame,
            Task.ShowAd, Task.Reset, Task.Quit);
        GameObject music = Child(s, "Music");
        music.AddComponent<AudioSource>().loop = true;
        music.AddComponent<AudioEffect>().isMusic = true;
        return Prefab(s);
    }

    static GameObject Settings()
    {
        return Prefab(Menu("Settings", Task.ToggleSFX, Task.ToggleMusic, Task.ToggleScreenEffects, Task.ToggleTweeting,
            Task.ToggleLocationSharing, Task.ToggleHashtagAppropriation, Task.ToggleDiversity, Task.ToggleViolence, Task.SaveData, Task.MainMenu));
    }

    static GameObject Credits()
    {
        GameObject s = Menu("Credits", Task.MainMenu);
        Text(s, "Text", "Made by blocks, for blocks", 0, 0, 0);
        GameObject t = Child(s, "TweaserTest", -3, -2, 0);
        t.AddComponent<Renderer>();
        TweaserTest tt = t.AddComponent<TweaserTest>();
        tt.animationTime = 1f;
        tt.easeType = Tweaser.EaseType.EaseOutBounce;
        tt.positions = new Vector3[] { V(-3, -2, 0), V(3, -2, 0), V(0, 1, 0) };
        return Prefab(s);
    }

    // The calibration window is the screen itself: the first key calibrates and closes it.
    static GameObject Controls()
    {
        GameObject s = Menu("Controls", Task.ResetControls, Task.MainMenu);
        s.AddComponent<CalibrationWindow>();
        Text(s, "Text", "Move WASD  Fire Space  Start Return  Cancel Escape  Jump LeftAlt", 0, 0, 0);
        return Prefab(s);
    }

    static GameObject ModeSelect()
    {
        // One plain player template serves as the first character and as every level's player
        // prefab.
        Transform player = Player("Block", false).transform;
        GameObject s = Root("ModeSelect");
        ModeSelectMenu m = s.AddComponent<ModeSelectMenu>();
        m.effectsManager = Fx(s, false, EffectsManager.FXEvent.Select3, EffectsManager.FXEvent.Action1, EffectsManager.FXEvent.Hit1);
        // Items with empty unlockable ids are free; killer and courtyard are priced by the
        // PriceManager.
        m.characterSelectMenu = Panel(s, "CharacterPanel", "Choose your block", out m.characterList,
            new ListItem { unlockable_id = "", prefab = player.gameObject, sprite = new Sprite() },
            new ListItem { unlockable_id = "killer", prefab = Player("Killer", true), sprite = new Sprite() });
        m.levelSelectMenu = Panel(s, "LevelPanel", "Choose your grid", out m.levelList,
            new ListItem { unlockable_id = "", prefab = Level("Arena", false, player), sprite = new Sprite() },
            new ListItem { unlockable_id = "courtyard", prefab = Level("Courtyard", true, player), sprite = new Sprite() });
        return Prefab(s);
    }

    /// <summary>
    /// The out parameter hands the created SelectList back into the menu's own field.
    /// </summary>
    static MenuPanel Panel(GameObject menu, string name, string title, out SelectList list, params ListItem[] items)
    {
        GameObject p = Child(menu, name);
        Text(p, "Title", title, 0, 3, 0);
        list = Child(p, "List").AddComponent<SelectList>();
        list.items = items;
        list.display = Child(list.gameObject, "Display").AddComponent<SpriteRenderer>();
        // The cost shows as digit sprites centred two units under the list, spaced 0.5 apart.
        GameObject cost = Child(list.gameObject, "Cost", 0, -2, 0);
        SpriteText st = cost.AddComponent<SpriteText>();
        st.sprites = digits;
        st.spacing = 0.5f;
        st.alignment = SpriteText.Alignment.Center;
        TweenAnimate ta = cost.AddComponent<TweenAnimate>();
        ta.animationTime = 0.3f;
        ta.offsetScale = V(0.3f, 0.3f, 0);
        list.itemCostDisplay = cost;
        return p.AddComponent<MenuPanel>();
    }

    static GameObject ScoreScreen()
    {
        GameObject s = Root("ScoreScreen");
        s.AddComponent<GlitchScreen>();
        Text(s, "Title", "Final tally", 0, 3, 0);
        ValueDisplay vd = Text(s, "Score", "0", 0, 1, 0).gameObject.AddComponent<ValueDisplay>();
        vd.delay = 0.5f;
        return Prefab(s);
    }

    // The share button's click, wired in the scene as a UI event would be.
    static void Share(Gesture g)
    {
        // Only a tap on the object named Share starts sharing, and only while a RecordManager
        // exists; other taps are ignored here.
        if (g.pickedObject.name == "Share" && RecordManager.i) RecordManager.i.ShareRecording();
    }

    static GameObject AdScreen()
    {
        GameObject s = Root("AdScreen");
        GlitchScreen g = s.AddComponent<GlitchScreen>();
        g.resumeOnDisable = true;
        Text(s, "Text", "Advertisement", 0, 0, 0);
        return Prefab(s);
    }
}
