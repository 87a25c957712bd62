// The start: plays the host's part, what BepInEx and ULTRAKILL do before the mod's code takes over, and no more.
// dotnet run --project example -- ["Level 0-1"] [--cheats], then console lines on standard input.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using PlayableStreetcleaner;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        LoadPlugin();
        GameConsole.Console console = Play(args.FirstOrDefault(a => !a.StartsWith("--")), args.Contains("--cheats"));
        for (string line; (line = System.Console.ReadLine()) != null;)
            console.ProcessInput(line);
    }

    // BepInEx's part: the plug-in is listed, added to a GameObject (Awake), then started.
    public static MainCode LoadPlugin()
    {
        var info = new PluginInfo();
        Chainloader.PluginInfos[typeof(MainCode).GetCustomAttribute<BepInPlugin>().GUID] = info;
        var manager = new GameObject("BepInEx_Manager");
        info.Instance = manager.AddComponent<MainCode>();
        manager.SendMessage("Start");
        return (MainCode)info.Instance;
    }

    // The game's part: it boots into the main menu, plays the level asked for, and makes its console.
    public static GameConsole.Console Play(string level, bool cheats)
    {
        SceneManager.LoadScene("Main Menu");
        if (level != null)
            SceneHelper.LoadScene(level);
        MonoSingleton<CheatsController>.Instance.cheatsEnabled = cheats;
        return new GameObject("Console").AddComponent<GameConsole.Console>();
    }
}
