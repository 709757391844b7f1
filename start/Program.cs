using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the host's part of the first scene, as Unity would, and no more: it points the engine stand-in's data
/// folder at this machine, makes the first scene's objects with their real components (Logo, and the managers
/// that live on from it), runs the frames until Logo has routed the player, and prints what happened.
/// </summary>
public static class Boot
{
    public static int Main(string[] args)
    {
        string save = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Shooting2D");
        string scene = Run(save);
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Console.WriteLine("save folder: " + save);
        Console.WriteLine("profile: lastLoginDay " + info.lastLoginDay + ", fog " + info.fog + ", shadow " + info.shadow);
        Console.WriteLine("scene asked for: " + scene);
        if (scene == "Loading")
        {
            Console.WriteLine("next scene: " + Loading.NextScene + ", mode " + UIManager.gameData.GameMode
                + ", difficulty " + UIManager.gameData.Difficulty + ", level " + UIManager.gameData.CurrentLevel);
        }
        return 0;
    }

    /// <summary>Starts the first scene on the save in that folder; returns the scene that Logo asked for.</summary>
    public static string Run(string saveFolder)
    {
        Directory.CreateDirectory(saveFolder);
        Host.PersistentDataPath = saveFolder;
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        new GameObject("Exit").AddComponent<Exit>();
        new GameObject("Logo").AddComponent<Logo>();
        Host.RunUntil(() => Host.LastLoadedScene != "", 10);
        return Host.LastLoadedScene;
    }
}
