/*
 * Drives the mod's console commands through the console returned by Host.Play and then reads the
 * results straight off MainCode's static fields. Each test boots the game again with Host.Play.
 * Tests that depend on the starting power-up first set currentpowerup and PowerUpTime themselves,
 * so that they begin from a known state. Messages are checked in Host.Log, which holds only what
 * the latest boot wrote.
 */
using System.Linq;
using PlayableStreetcleaner;
using PlayableStreetcleaner.IdentifierCode;
using UnityEngine;
using Xunit;

public class CommandTests
{
    [Fact]
    public void ResetPlayerMakesTheStreetcleanerUnderThePlayerAndReplacesTheOldOne()
    {
        var console = Host.Play();
        Transform player = Host.Player().transform;
        console.ProcessInput("ply-sc-resetplayer");
        // Keep the first pair of models so that the test can check what the second reset does to
        // them.
        GameObject first = MainCode.streetcleanerlocal, firstDivine = MainCode.streetcleanerdivine;
        console.ProcessInput("ply-sc-resetplayer");

        GameObject model = MainCode.streetcleanerlocal;
        // Unity's bool conversion of a GameObject is false once the object is destroyed, so both
        // old models must be gone.
        Assert.False(first);
        Assert.False(firstDivine);
        Assert.Equal(player, model.transform.parent);
        Assert.NotNull(model.GetComponent<PlayerSCID>());
        var eid = model.GetComponent<EnemyIdentifier>();
        Assert.True(eid.ignorePlayer);
        Assert.Equal(1000000, eid.health);
        Assert.Equal("Player Streetcleaner", eid.overrideFullName);
        Assert.False(MainCode.hurtbox.activeSelf);
        Assert.NotNull(MainCode.hurtbox.GetComponent<PlayableStreetcleanerPatchID>());
        Assert.NotNull(MainCode.hurtbox.transform.GetChild(0).GetComponent<PlayableStreetcleanerPatchID>());
        Assert.False(MainCode.streetcleanerdivine.activeSelf);
        Assert.False(MainCode.tpmarker.activeSelf);
        Assert.Equal(new[] { "Plushy", "Proot" }, System.Array.ConvertAll(MainCode.hats, h => h.name));
        // After two resets, exactly one model of each kind is still a child of the player.
        Assert.Single(player.Cast<Transform>(), t => t.name == "streetcleaner(Clone)");
        Assert.Single(player.Cast<Transform>(), t => t.name == "streetcleanerdivine(Clone)");
    }

    [Fact]
    public void ResetPlayerWithTheModOffSaysWhy()
    {
        // Booting with a null level lands in the main menu, where the mod stays off (see
        // LoadTests).
        Host.Play(null).ProcessInput("ply-sc-resetplayer");
        // The refusal is written to the log as an error and also shown on the HUD.
        Assert.Contains("[Error] You cannot reset the player as V1!", Host.Log);
        Assert.Contains("HUD: You cannot reset the player as V1!", Host.Log);
    }

    [Fact]
    public void GiveDivinityGivesTenSecondsOfDivinePower()
    {
        // Starting from Sentry shows that givedivinity replaces a power-up the player already
        // holds.
        MainCode.currentpowerup = PowerUpType.Sentry;
        Host.Play().ProcessInput("ply-sc-givedivinity");
        Assert.Equal(PowerUpType.Divine, MainCode.currentpowerup);
        Assert.Equal(10f, MainCode.PowerUpTime);
        Assert.True(MainCode.IsPoweredUp);
    }

    [Fact]
    public void GiveTurretGivesTheSentryOnlyWithoutAPowerUp()
    {
        MainCode.currentpowerup = PowerUpType.None;
        MainCode.PowerUpTime = 0;
        var console = Host.Play();
        console.ProcessInput("ply-sc-giveturret");
        Assert.Equal(PowerUpType.Sentry, MainCode.currentpowerup);
        Assert.Equal(1f, MainCode.PowerUpTime);
        // The sentry is already held, so a second call must leave the one-second time as it was.
        console.ProcessInput("ply-sc-giveturret");
        Assert.Equal(1f, MainCode.PowerUpTime);
    }

    [Fact]
    public void PowerUpCommandsWarnWhenCheatsAreOff()
    {
        MainCode.currentpowerup = PowerUpType.None;
        var console = Host.Play(cheats: false);
        console.ProcessInput("ply-sc-givedivinity");
        console.ProcessInput("ply-sc-giveturret");
        Assert.Equal(PowerUpType.None, MainCode.currentpowerup);
        // The number of pieces from Split, minus one, is the number of times the warning appears:
        // 2 means each command warned once.
        Assert.Equal(2, Host.Log.Split("[Warning] Cheats aren't enabled!").Length - 1);
    }

    [Fact]
    public void DebugTogglesDebugging()
    {
        var console = Host.Play();
        console.ProcessInput("ply-sc-debug");
        Assert.True(MainCode.Debugging);
        console.ProcessInput("ply-sc-debug");
        Assert.False(MainCode.Debugging);
        Assert.Contains("[Info] Debugging True", Host.Log);
    }
}
