using PlayableStreetcleaner;
using PlayableStreetcleaner.InGameCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PowerUpTests
{
    /// <summary>
    /// Places the enemy at (3, 0, 3), with a Head weak point and a nested bone path whose last
    /// bone, Neck, is what a sentry pickup later shrinks.
    /// </summary>
    static EnemyIdentifier Enemy(EnemyType type)
    {
        var eid = Host.Make<EnemyIdentifier>(type.ToString(), new Vector3(3, 0, 3));
        eid.enemyType = type;
        eid.weakPoint = new GameObject("Head");
        eid.weakPoint.transform.SetParent(eid.transform, false);
        Transform t = eid.transform;
        foreach (string part in "TurretBot/Armature/Root/Pelvis/Spine_01/Spine_02/Torso/Neck".Split('/'))
        {
            Transform child = new GameObject(part).transform;
            child.SetParent(t, false);
            t = child;
        }
        return eid;
    }

    // Fixes the next roll of Random.Range(0, max) to 1.
    static void RollOne(int max)
    {
        // Try seeds 1, 2, 3 and so on until the first roll comes out as 1, then reseed with that
        // seed so the next call repeats that roll.
        int seed = 0;
        do Random.InitState(++seed); while (Random.Range(0, max) != 1);
        Random.InitState(seed);
    }

    [Fact]
    public void KilledTurretsAndVirtuesDropTheirPickupsOnlyWithTheModOn()
    {
        Host.Play(null);
        // With the mod off, a turret's death drops nothing, even with the winning roll.
        RollOne(6);
        Enemy(EnemyType.Turret).Death(false);
        Assert.Null(Object.FindObjectOfType<PowerUp>());

        Host.Play();
        EnemyIdentifier turret = Enemy(EnemyType.Turret);
        RollOne(6);
        turret.Death(false);
        PowerUp sentry = Object.FindObjectOfType<PowerUp>();
        Assert.Equal("sentrygunpickup(Clone)", sentry.name);
        Assert.Equal(PowerUpType.Sentry, sentry.type);
        // The pickup keeps the turret's weak point and Neck bone and spawns at the turret's
        // position.
        Assert.Equal(turret.weakPoint.transform, sentry.position);
        Assert.Equal("Neck", sentry.toDestroy.name);
        Assert.Equal(turret.transform.position, sentry.transform.position);

        Host.Play();
        // A Virtue's roll uses a range of 21 instead of 6.
        RollOne(21);
        Enemy(EnemyType.Virtue).Death(false);
        PowerUp divine = Object.FindObjectOfType<PowerUp>();
        Assert.Equal("fadinglight(Clone)", divine.name);
        Assert.Equal(PowerUpType.Divine, divine.type);
    }

    [Fact]
    public void ThePlayerTakesThePickupsPowerUpAndNothingElseDoes()
    {
        Host.Play();
        MainCode.currentpowerup = PowerUpType.None;
        MainCode.PowerUpTime = 0;
        EnemyIdentifier turret = Enemy(EnemyType.Turret);
        var sentry = Host.Make<PowerUp>("sentry");
        sentry.type = PowerUpType.Sentry;
        sentry.position = turret.weakPoint.transform;
        sentry.toDestroy = turret.transform.Find("TurretBot/Armature/Root/Pelvis/Spine_01/Spine_02/Torso/Neck");
        var divine = Host.Make<PowerUp>("divine");
        divine.type = PowerUpType.Divine;

        // A collider that does not belong to the player leaves the pickup in place and gives
        // nothing.
        sentry.SendMessage("OnTriggerEnter", Host.Make<SphereCollider>("rock"));
        Assert.True(sentry);
        Assert.Equal(PowerUpType.None, MainCode.currentpowerup);

        var player = Host.Player().AddComponent<SphereCollider>();
        sentry.SendMessage("OnTriggerEnter", player);
        // Touching by the player destroys the pickup, gives one second of sentry, scales Neck to
        // zero and spawns head blood at the weak point.
        Assert.False(sentry);
        Assert.Equal(PowerUpType.Sentry, MainCode.currentpowerup);
        Assert.Equal(1f, MainCode.PowerUpTime);
        Assert.Equal(1f, MainCode.timer);
        Assert.Equal(Vector3.zero, sentry.toDestroy.localScale);
        Assert.Contains(SceneManager.objects, g => g.name == "Assets/Particles/Blood/BS Head.prefab(Clone)" && g.transform.position == sentry.position.position);

        // A divine pickup replaces the sentry the player holds with ten seconds of divine power.
        divine.SendMessage("OnTriggerEnter", player);
        Assert.False(divine);
        Assert.Equal(PowerUpType.Divine, MainCode.currentpowerup);
        Assert.Equal(10f, MainCode.PowerUpTime);
        Assert.True(MainCode.IsPoweredUp);
    }
}
