using System;

// Starts the game: builds the scene, then reads commands one a line until quit or the end of input.
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
        string scores = "scores.txt", server = "http://127.0.0.1:8377/scores";
        bool debug = false;
        for (int n = 0; n < args.Length; n++)
        {
            switch (args[n])
            {
                case "--prefs": prefs = args[++n]; break;
                case "--scores": scores = args[++n]; break;
                case "--server": server = args[++n]; break;
                case "--debug": debug = true; break;
                default: Console.WriteLine("usage: Host [--prefs FILE] [--scores FILE] [--server URL] [--debug]"); return;
            }
        }
        GameHost host = new GameHost(prefs, scores, server, debug);
        string line;
        while ((line = Console.ReadLine()) != null && host.Run(line)) { }
    }
}
