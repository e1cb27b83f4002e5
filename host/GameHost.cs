/*
 * Drives the game from text: the constructor resets the frame loop, points player prefs at a file
 * and builds the scene, and each Run call turns one command into key, mouse or tap input followed
 * by fixed 1/30 s frame steps. Input is set, frames are stepped, then keys are released, so a
 * pressed key is down for at least one frame. Show reads the live GameMaster, player, enemy
 * manager and HUD into one status line.
 */
using System;
using System.Globalization;
using UnityEngine;

// Unity's part at run time: the scene, the frame loop and typed commands turned into input.
public class GameHost
{
    public const float FrameTime = 1f / 30f;

    public GameHost(string prefsFile, string scoreFile = "scores.txt", string serverUrl = "http://127.0.0.1:8377/scores", bool debug = false)
    {
        // The frame loop is reset and the prefs path set before Scene.Build, so the objects built
        // there start from a fresh loop with the chosen prefs file already in place.
        FrameLoop.Reset();
        PlayerPrefs.FilePath = prefsFile;
        Scene.Build(scoreFile, serverUrl, debug);
    }

    // One typed command; false when the run must end.
    public bool Run(string command)
    {
        // Splits into at most two parts, the command word and the rest: "hold D+Space 2" gives
        // "hold" and "D+Space 2". Only the command word is lowercased, and a blank line does
        // nothing and keeps the run going.
        string[] w = command.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        string arg = w.Length > 1 ? w[1].Trim() : "";
        w[0] = w[0].ToLowerInvariant();
        switch (w[0])
        {
            case "press":
            case "hold":
                // KEY may be a chord such as D+Space.
                string[] a = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0) goto default;
                string[] keys = a[0].Split('+');
                foreach (string k in keys) FrameLoop.PressKey(k);
                // Without seconds, hold waits one frame just like press; "hold D+Space 2" keeps
                // both keys down for 60 frames before releasing them.
                if (w[0] == "hold") Wait(a.Length > 1 ? Num(a[1]) : FrameTime);
                else Step();
                foreach (string k in keys) FrameLoop.ReleaseKey(k);
                break;
            case "tap":
                GameObject picked = null;
                foreach (GameObject go in FrameLoop.SceneObjects)
                    if (go.name == arg && go.activeInHierarchy) { picked = go; break; }
                if (picked == null) Console.WriteLine("no active object named " + arg);
                else EasyTouch.RaiseSimpleTap(picked);
                // A frame is stepped even when no active object has the name, and only the first
                // active match in SceneObjects is tapped.
                Step();
                break;
            case "click":
                FrameLoop.SetMouseButton(0, true);
                Step();
                FrameLoop.SetMouseButton(0, false);
                break;
            case "wait":
                Wait(Num(arg));
                break;
            case "show":
                Console.WriteLine(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: press KEY | hold KEY S (KEY may be a chord: D+Space) | tap NAME | click | wait S | show | quit");
                break;
        }
        // Any command other than quit ends the run only when the game itself has asked to quit.
        return !FrameLoop.QuitRequested;
    }

    public void Wait(float seconds)
    {
        // Seconds become whole frames: 0.5 s gives 15 steps, while an unreadable or negative
        // number gives none. Stepping stops early once a quit is requested.
        for (int n = Mathf.RoundToInt(seconds / FrameTime); n > 0 && !FrameLoop.QuitRequested; n--) Step();
    }

    public string Show()
    {
        GameMaster gm = GameMaster.i;
        if (!gm) return "no GameMaster";
        // State class names lose their GameMasterState part, so GameMasterStateActive shows as
        // Active.
        string state = gm.CurrentState == null ? "none" : gm.CurrentState.GetType().Name.Replace("GameMasterState", "");
        string player = "none";
        PlayerBlock p = gm.player;
        if (p)
        {
            Vector3 v = p.transform.position;
            // The ammo shown is the regular ammo with the Regular gun and the alternate ammo with
            // any other gun.
            player = string.Format(CultureInfo.InvariantCulture, "({0:0.#},{1:0.#},{2:0.#}) ammo={3} gun={4}", v.x, v.y, v.z,
                p.gunType == Gun.Type.Regular ? p.ammo : p.alternateAmmo, p.gunType);
        }
        EnemyManager em = EnemyManager.i;
        string ticker = HUDManager.i && HUDManager.i.textScrollTMPro ? HUDManager.i.textScrollTMPro.text : "";
        return string.Format("state={0} paused={1} player={2} kills={3} coins={4} wave={5} enemies={6} ticker=\"{7}\"",
            state, gm.isPaused, player, gm.numberOfKills, gm.numCoins, em ? em.enemyLevel : 0,
            GameObject.FindGameObjectsWithTag("Enemy").Length, ticker);
    }

    static void Step()
    {
        FrameLoop.Step(FrameTime);
    }

    static float Num(string s)
    {
        float f;
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
    }
}
