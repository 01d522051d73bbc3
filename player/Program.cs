// The start: the engine host's part for the game. Sets the stand-in up as an Android phone, registers the
// scenes built in Scenes.cs, loads build index 0 as the engine does at launch, runs frames and feeds touches and the
// back key read from standard input (README, Start). All game logic stays in the game.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float Frame = 1f / 60f;
    const int FramesBetweenCommands = 3;

    static int Main(string[] args)
    {
        string repo = FindRepo();
        if (repo == null) { Console.Error.WriteLine("Game.csproj not found above " + AppContext.BaseDirectory); return 1; }
        string data = Path.GetFullPath(args.Length > 0 ? args[0] : "playerdata");
        Directory.CreateDirectory(data);

        EngineHost.Reset();
        Application.SetPlatform(RuntimePlatform.Android);
        Application.SetPersistentDataPath(data);
        Application.SetStreamingAssetsPath(Path.Combine(repo, "001_ValraDex", "StreamingAssets"));
        Application.SetVersion("1.0.0");
        Resources.Root = Path.Combine(repo, "002_JalreTro", "Resources");
        Screen.SetResolution(2340, 1080, true);
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        Scenes.Register();
        SceneManager.LoadScene(0);
        EngineHost.Step(Frame);
        EngineHost.Focus(true);   // the activity has the window, as Android tells a starting app
        Run(FramesBetweenCommands);

        Vector2 finger = Vector2.zero;
        string line;
        while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            switch (w[0].ToLowerInvariant())
            {
                case "down":
                case "move":
                    if (w.Length < 3 || !TryFloat(w[1], out float x) || !TryFloat(w[2], out float y)) { Console.WriteLine("usage: " + w[0] + " X Y"); continue; }
                    finger = new Vector2(x, y);
                    Input.SetTouch(0, finger, w[0] == "down" ? TouchPhase.Began : TouchPhase.Moved);
                    break;
                case "up":
                    Input.SetTouch(0, finger, TouchPhase.Ended);
                    break;
                case "back":
                    Input.SetKey(KeyCode.Escape, true);
                    EngineHost.Step(Frame);
                    Input.SetKey(KeyCode.Escape, false);
                    break;
                case "wait":
                    if (w.Length < 2 || !TryFloat(w[1], out float s)) { Console.WriteLine("usage: wait SECONDS"); continue; }
                    EngineHost.Run(s, Frame);
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + w[0] + " (down X Y, move X Y, up, back, wait SECONDS, quit)");
                    continue;
            }
            Run(FramesBetweenCommands);
        }
        EngineHost.Quit();
        return 0;
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) EngineHost.Step(Frame);
    }

    static bool TryFloat(string s, out float v) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v); }

    // The repo root is the folder holding Game.csproj, above the program's binaries or the current folder.
    static string FindRepo()
    {
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
        return null;
    }
}
