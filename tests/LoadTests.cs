/*
 * Checks what loading the plug-in sets up, and whether the mod turns on for a level but not for
 * the main menu. Also covers the config helpers, save-slot lookup and Shake.
 */
using System.IO;
using System.Linq;
using Configgy;
using PlayableStreetcleaner;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadTests
{
    [Fact]
    public void LoadingBuildsTheConfigLoadsTheBundleAndPatchesTheGame()
    {
        Assert.NotNull(Host.Plugin);
        // The config menu's rows must appear in exactly this order.
        Assert.Equal(new[] { "Firstperson key", "Firstperson type", "Sword Key", "Streetcleaner sounds volume", "Cosmetics", "Hat" },
            MainCode.ConfigBuilder.Menu.Cast<Transform>().Select(t => t.name));
        Assert.Contains("assets/formods/streetcleanermod/debug.asset", MainCode.tcbundle.GetAllAssetNames());
        Assert.NotNull(MainCode.streetcleaner.GetComponent<EnemyIdentifier>());
        Assert.Equal(HideFlags.HideAndDontSave, Host.Plugin.gameObject.hideFlags);
        Assert.True(MainCode.IsPluginLoaded("nimbral.plysc"));
        Assert.False(MainCode.IsPluginLoaded("someone.else"));
        // A Harmony prefix on Explosion.Collide shows that the game's patches were applied during
        // loading.
        Assert.True(HarmonyLib.Harmony.GetPatchInfo(typeof(Explosion).GetMethod("Collide", HarmonyLib.AccessTools.all)).Prefixes.Any());
    }

    [Fact]
    public void PlayingALevelTurnsTheModOnAndBootingIntoTheMenuLeavesItOff()
    {
        Host.Play("Level 0-1");
        Assert.True(MainCode.tcenabled);
        Assert.False(MainCode.Debugging);
        // A null level boots the main menu, where tcenabled must end up false.
        Host.Play(null);
        Assert.False(MainCode.tcenabled);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InternalConfigValueKeepsItsValueAndBuildsNoMenuRow()
    {
        // The value is created outside any builder and must still read 5 after an unrelated build
        // runs.
        var value = new InternalConfigValue<int>(5);
        Build.Run();
        Assert.Equal(5, value.Value);
        // Only the keybind gets a row, because the InternalConfigValue field marked Configgable
        // builds none.
        Assert.Equal(new[] { "Shown" }, Build.Builder.Menu.Cast<Transform>().Select(t => t.name));
    }

    static class Build
    {
        [Configgable("", "Hidden")] static InternalConfigValue<bool> hidden = new InternalConfigValue<bool>(true);
        [Configgable("", "Shown")] static ConfigKeybind shown = new ConfigKeybind(KeyCode.E);
        public static ConfigBuilder Builder = new ConfigBuilder("tests", "Tests");
        public static void Run() => Builder.Build();
    }

    [Fact]
    public void GetSlotReadsTheSlotFolderAndKeepsTheCurrentSlot()
    {
        // A random temporary folder keeps this test away from any real save data.
        GameProgressSaver.baseSavePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        GameProgressSaver.currentSlot = 2;
        // Checks slot 888139043 while a different slot is current and before its folder exists.
        Assert.False(MainCode.GetSlot(888139043).exists);
        // Make the target slot current for a moment so that SavePath and generalProgressPath point
        // at it, create its progress file, then switch back to slot 2.
        GameProgressSaver.currentSlot = 888139043;
        Directory.CreateDirectory(GameProgressSaver.SavePath);
        File.WriteAllText(GameProgressSaver.generalProgressPath, "");
        GameProgressSaver.currentSlot = 2;
        Assert.True(MainCode.GetSlot(888139043).exists);
        // GetSlot must leave the current slot as it found it.
        Assert.Equal(2, GameProgressSaver.currentSlot);
    }

    [Fact]
    public void ShakeStaysWithinAHundredthOfTheOrigin()
    {
        // The shaken point may move at most 0.01 along each axis from the zero origin.
        Vector3 shaken = Host.Plugin.Shake(Vector3.zero, Vector3.one, 5f);
        Assert.All(new[] { shaken.x, shaken.y, shaken.z }, v => Assert.InRange(v, -0.01f, 0.01f));
    }
}
