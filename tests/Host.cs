/*
 * Shared harness for the tests. The plug-in is loaded once, in a static field, and Play reboots
 * the game into a level, with cheats on by default. Parallel runs are turned off because every
 * test works on the same static game and mod state.
 */
using System;
using System.IO;
using PlayableStreetcleaner;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the host as the example does: the plug-in is loaded once per run, each test boots the game anew.
public static class Host
{
    public static readonly MainCode Plugin = Program.LoadPlugin();
    static StringWriter log = new StringWriter();

    public static GameConsole.Console Play(string level = "Level 0-1", bool cheats = true)
    {
        SceneHelper.CurrentScene = null;
        // Each boot gets a fresh writer, so Log shows only this boot's console output.
        Console.SetOut(log = new StringWriter());
        return Program.Play(level, cheats);
    }

    public static string Log => log.ToString();

    public static GameObject Player()
    {
        var player = MonoSingleton<NewMovement>.Instance.gameObject;
        player.tag = "Player";
        return player;
    }

    /// <summary>
    /// Builds a new named object with the given position and layer and returns the one component
    /// added to it.
    /// </summary>
    public static T Make<T>(string name = "Thing", Vector3 position = default, int layer = 0) where T : Component
    {
        var thing = new GameObject(name) { layer = layer };
        thing.transform.position = position;
        return thing.AddComponent<T>();
    }
}
