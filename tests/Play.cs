using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game as the host builds it, with its own saved data in a temp folder and the log captured;
// driven with the player's commands. One stand-in server (scores and the tweet feed) serves every test.
public sealed class Play : IDisposable
{
    public static readonly StubServer Server;
    public static readonly string ServerUrl;

    static Play()
    {
        int port = FreePort();
        string folder = Directory.CreateTempSubdirectory("gameserver").FullName;
        File.WriteAllText(Path.Combine(folder, "tweets.txt"), "first tweet\nsecond tweet");
        Server = new StubServer(port, folder);
        Server.Start();
        AppDomain.CurrentDomain.ProcessExit += (o, e) => { Server.Stop(); Directory.Delete(folder, true); };
        ServerUrl = "http://127.0.0.1:" + port + "/";
        // The feed's fixed address reaches the stand-in server through the proxy setting; scores go direct.
        Environment.SetEnvironmentVariable("http_proxy", ServerUrl);
        Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
    }

    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public readonly string Dir, Prefs, Scores;
    public GameHost Host;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console, logged;

    public Play(int seed = 7, string prefs = null, string server = null)
    {
        Dir = Directory.CreateTempSubdirectory("gametest").FullName;
        Prefs = Path.Combine(Dir, "prefs.txt");
        Scores = Path.Combine(Dir, "scores.txt");
        if (prefs != null) File.WriteAllText(Prefs, prefs.Replace('|', '\t'));
        console = Console.Out;
        logged = TextWriter.Synchronized(log);      // the server thread logs too
        Console.SetOut(logged);
        Build(seed, server);
    }

    public void Build(int seed = 7, string server = null)
    {
        UnityEngine.Random.InitState(seed);
        Host = new GameHost(Prefs, Scores, server ?? ServerUrl + "scores");
    }

    public static GameMaster GM { get { return GameMaster.i; } }
    public static PlayerBlock Player { get { return GameMaster.i.player; } }
    public string Log { get { lock (logged) return log.ToString(); } }
    public string State { get { return GM.CurrentState == null ? "none" : GM.CurrentState.GetType().Name.Replace("GameMasterState", ""); } }
    public string Ticker { get { return HUDManager.i.textScrollTMPro.text; } }

    public bool Run(params string[] commands)
    {
        bool go = true;
        foreach (string c in commands) go = Host.Run(c);
        return go;
    }

    public void Wait(float seconds) { Host.Wait(seconds); }

    // Frames until the condition holds, for at most maxSeconds of game time (of real time when waiting on the network).
    public bool Until(Func<bool> condition, float maxSeconds = 10f, bool network = false)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (float t = 0; (network ? clock.Elapsed.TotalSeconds : t) < maxSeconds; t += GameHost.FrameTime)
        {
            if (condition()) return true;
            if (network) Thread.Sleep(5);
            Host.Wait(GameHost.FrameTime);
        }
        return condition();
    }

    // Active scene objects named name or name(Clone).
    public static List<GameObject> All(string name)
    {
        return FrameLoop.SceneObjects.Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)")).ToList();
    }

    public static GameObject One(string name) { return All(name).FirstOrDefault(); }

    public static List<GameObject> Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag).ToList(); }

    // Presses key once a frame until the game reaches state.
    public bool PressUntil(string key, string state, float maxSeconds = 10f)
    {
        for (float t = 0; t < maxSeconds && State != state; t += GameHost.FrameTime) Run("press " + key);
        return State == state;
    }

    // The cell step a held stick (h, v) gives the block now: the camera's flattened view, snapped as PlayerBlock snaps it.
    public static Vector3 Way(float h, float v)
    {
        Vector3 f = Camera.main.transform.TransformDirection(Vector3.forward);
        f.y = 0;
        Vector3 w = Quaternion.LookRotation(f.normalized, Vector3.up) * new Vector3(h, 0, v);
        return w.z > 0.5f ? Vector3.forward : w.z <= -0.5f ? Vector3.back : w.x >= 0 ? Vector3.right : Vector3.left;
    }

    // Splash skipped with Start on the first screen, timed out on the second: main menu.
    public Play Boot()
    {
        Wait(0.6f + 1.1f);
        Run("press Return");
        Assert.True(Until(() => State == "MainMenu", 4f));
        return this;
    }

    // From the main menu: character and level by their list index, then pre-game with control given.
    public Play Start(int character = 0, int level = 0)
    {
        Run("tap StartGame");
        for (int n = 0; n < character; n++) Run("press D");
        Run("press Space");
        for (int n = 0; n < level; n++) Run("press D");
        Run("press Space");
        Assert.True(Until(() => State == "PreGame" && Player && Player.controllable && Player.state == BlockController.State.Idle, 4f));
        return this;
    }

    // Enemies and civilians stay where they are once their current step ends (they never leave Idle again).
    public static void Freeze()
    {
        foreach (GameObject e in Tagged("Enemy").Concat(Tagged("Civilian")))
        {
            BlockController b = e.GetComponent<BlockController>();
            if (b is FollowerBlock f) f.idleWaitTime = 1e6f;
            if (b is AvoiderBlock a) a.idleWaitTime = 1e6f;
            if (b is ShooterBlock s) s.idleWaitTime = 1e6f;
        }
    }

    // The first kill (an enemy killed as a projectile kills it) starts the active game.
    public Play Activate()
    {
        Tagged("Enemy")[0].GetComponent<BlockController>().Kill();
        Assert.True(Until(() => State == "Active", 1f));
        return this;
    }

    public void Dispose()
    {
        FrameLoop.Reset();
        Console.SetOut(console);
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
