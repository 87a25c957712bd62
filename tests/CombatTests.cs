/*
 * Exercises the mod's combat changes by building game objects by hand and sending them Unity
 * messages such as Start, Update, Collide, OnTriggerEnter or LateUpdate through SendMessage, since
 * nothing runs Unity's lifecycle here. Each test starts with Host.Play, builds enemies,
 * projectiles or the player with the small helpers below, fires one message and then checks the
 * fields it changed. Several tests then call Host.Play(null) and repeat a case, where the expected
 * values are exactly what the game-side classes' own method bodies produce, such as an explosion
 * taking its whole damage or a parry that leaves speed alone. Singletons like NewMovement,
 * PlatformerMovement and StyleHUD keep their state between steps, so the helpers and loops reset
 * the fields each check counts from.
 */
using PlayableStreetcleaner;
using PlayableStreetcleaner.IdentifierCode;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Builds an enemy with 100 health on layer 10 by default, tagged Body unless a case needs
    /// Armor. It gets a SphereCollider, because the messages under test take a Collider, and an
    /// EnemyIdentifierIdentifier that points back to the EnemyIdentifier, so code holding only the
    /// collider can reach the enemy.
    /// </summary>
    static EnemyIdentifier Enemy(EnemyType type, Vector3 position, int layer = 10, string tag = "Body")
    {
        var eid = Host.Make<EnemyIdentifier>(type.ToString(), position, layer);
        eid.enemyType = type;
        eid.health = 100;
        eid.tag = tag;
        eid.gameObject.AddComponent<SphereCollider>();
        eid.gameObject.AddComponent<EnemyIdentifierIdentifier>().eid = eid;
        return eid;
    }

    /// <summary>
    /// Adds a collider to the player and puts NewMovement's hp back to 100, so every expected hp
    /// counts from 100; the singleton would otherwise keep the hp left by an earlier hit.
    /// </summary>
    static Collider PlayerCollider()
    {
        var collider = Host.Player().AddComponent<SphereCollider>();
        MonoSingleton<NewMovement>.Instance.hp = 100;
        return collider;
    }

    /// <summary>
    /// The console command ply-sc-resetplayer is typed as a player would, and afterwards
    /// MainCode.streetcleanerlocal holds the player's model. The test compares that model with an
    /// ordinary enemy Streetcleaner.
    /// </summary>
    [Fact]
    public void EnemyStreetcleanersFightEnemiesWhileThePlayersModelNeitherDeflectsNorWalks()
    {
        var console = Host.Play();
        Host.Player();
        console.ProcessInput("ply-sc-resetplayer");
        GameObject model = MainCode.streetcleanerlocal;
        EnemyIdentifier enemy = Enemy(EnemyType.Streetcleaner, Vector3.zero);
        enemy.gameObject.AddComponent<Streetcleaner>();
        // Start is sent by hand to both objects, and each gets a BulletCheck child so deflection
        // can be triggered directly.
        foreach (GameObject sc in new[] { model, enemy.gameObject })
        {
            sc.SendMessage("Start");
            Host.Make<BulletCheck>("BulletCheck").transform.SetParent(sc.transform, false);
        }
        Assert.True(enemy.attackEnemies && enemy.prioritizeEnemiesUnlessAttacked);
        Assert.False(model.GetComponent<EnemyIdentifier>().attackEnemies);

        // One bullet goes into both BulletChecks. The model's must leave it facing +forward, and
        // the model's Update must not move it. The enemy's flips forward to -forward, as
        // BulletCheck.OnTriggerEnter does, and Streetcleaner.Update moves the enemy by forward
        // times deltaTime away from zero.
        var bullet = Host.Make<Projectile>("bullet");
        Vector3 before = model.transform.position;
        model.GetComponentInChildren<BulletCheck>().SendMessage("OnTriggerEnter", bullet.gameObject.AddComponent<SphereCollider>());
        model.SendMessage("Update");
        Assert.Equal(Vector3.forward, bullet.transform.forward);
        Assert.Equal(before, model.transform.position);

        enemy.GetComponentInChildren<BulletCheck>().SendMessage("OnTriggerEnter", bullet.GetComponent<SphereCollider>());
        enemy.SendMessage("Update");
        Assert.Equal(-Vector3.forward, bullet.transform.forward);
        Assert.NotEqual(Vector3.zero, enemy.transform.position);

        // After Host.Play(null), a fresh Streetcleaner's Start leaves attackEnemies false, because
        // EnemyIdentifier.Start does nothing on its own.
        Host.Play(null);
        EnemyIdentifier calm = Enemy(EnemyType.Streetcleaner, Vector3.zero);
        calm.SendMessage("Start");
        Assert.False(calm.attackEnemies);
    }

    /// <summary>
    /// Goes through the beam the player gets from ply-sc-resetplayer. With damage 50, the near
    /// enemy at 5 units is expected to drop from 100 to 95, while the Filth at 17 units lies past
    /// the 15-unit reach and keeps 100.
    /// </summary>
    [Fact]
    public void ThePlayersBeamReachesFifteenUnitsAndBurnsWhatItHits()
    {
        var console = Host.Play();
        Host.Player();
        console.ProcessInput("ply-sc-resetplayer");
        ContinuousBeam beam = MainCode.hurtbox.GetComponent<ContinuousBeam>();
        beam.SendMessage("Start");
        beam.damage = 50;
        // Layer 10 is where Enemy puts enemies, and layer 8 is where these tests put environment
        // objects such as the crate, wall and box.
        beam.hitMask = (1 << 10) | (1 << 8);
        beam.environmentMask = 1 << 8;
        Vector3 from = beam.transform.position, ahead = beam.transform.forward;
        EnemyIdentifier near = Enemy(EnemyType.Streetcleaner, from + ahead * 5), far = Enemy(EnemyType.Filth, from + ahead * 17);
        near.gameObject.AddComponent<Flammable>();
        near.attackEnemies = true;

        beam.SendMessage("Update");
        Assert.Equal(95, near.health);
        Assert.Equal(100, far.health);
        Assert.True(near.GetComponent<Flammable>().burning);
        Assert.False(near.attackEnemies || near.ignorePlayer);
        Assert.Equal(new[] { "ultrakill.fried", "ultrakill.disrespect" }, MonoSingleton<StyleHUD>.Instance.styles);
        // The first hit is expected to leave a cooldown of 0.5 minus one frame's deltaTime.
        Assert.Equal(0.5f - Time.deltaTime, beam.enemyCooldowns[0], 4);
        // The line's end is still drawn 999 units ahead, where ContinuousBeam.Update puts it, even
        // though damage stops at 15.
        Assert.True(Vector3.Distance(from + ahead * 999, beam.lr.GetPosition(1)) < 0.01f);

        // A crate on layer 8, 3 units ahead, now blocks the near enemy: it burns and bleeds once
        // with Small gore, and the enemy behind takes nothing. The line's end is expected at 2.5
        // units, which is 3 minus the default SphereCollider radius of 0.5.
        var crate = Host.Make<Flammable>("crate", from + ahead * 3, 8);
        crate.gameObject.AddComponent<Bleeder>();
        crate.gameObject.AddComponent<SphereCollider>();
        near.health = 100;
        beam.SendMessage("Update");
        Assert.True(crate.burning);
        Assert.Equal(new[] { GoreType.Small }, crate.GetComponent<Bleeder>().gore);
        Assert.Equal(100, near.health);
        Assert.True(Vector3.Distance(from + ahead * 2.5f, beam.lr.GetPosition(1)) < 0.01f);

        // A beam built directly, not through ply-sc-resetplayer, keeps damage at 0, so its Update
        // leaves the enemy at 100.
        var untagged = Host.Make<ContinuousBeam>("enemy beam", from);
        untagged.gameObject.AddComponent<LineRenderer>();
        untagged.SendMessage("Start");
        untagged.SendMessage("Update");
        Assert.Equal(100, near.health);
    }

    /// <summary>
    /// With the mod on, 40 explosion damage costs the player 20 hp, leaving 80.
    /// </summary>
    [Fact]
    public void ExplosionsHurtThePlayerHalfAsMuchWhileTheModIsOn()
    {
        Host.Play();
        var explosion = Host.Make<Explosion>("explosion", new Vector3(0, 0, 2));
        explosion.damage = 40;
        explosion.SendMessage("Collide", PlayerCollider());
        Assert.Equal(80, MonoSingleton<NewMovement>.Instance.hp);

        // The enemy is expected to lose 4 of its 100 health and to get "explosion" as its hitter.
        // Box and glass break, and the Bleeder records one Head gore entry.
        EnemyIdentifier enemy = Enemy(EnemyType.Filth, new Vector3(0, 0, 4));
        explosion.SendMessage("Collide", enemy.GetComponent<SphereCollider>());
        Assert.Equal(96, enemy.health);
        Assert.Equal("explosion", enemy.hitter);
        var box = Host.Make<Breakable>("box", new Vector3(1, 0, 2), 8);
        var glass = Host.Make<Glass>("glass", new Vector3(2, 0, 2), 8);
        var body = Host.Make<Bleeder>("body", new Vector3(3, 0, 2), 8);
        foreach (Component thing in new Component[] { box, glass, body })
            explosion.SendMessage("Collide", thing.gameObject.AddComponent<SphereCollider>());
        Assert.True(box.broken && glass.broken);
        Assert.Equal(new[] { GoreType.Head }, body.gore);

        // Here Explosion.Collide passes the whole 40 to GetHurt, which subtracts it: 100 - 40 =
        // 60.
        Host.Play(null);
        explosion = Host.Make<Explosion>("explosion");
        explosion.damage = 40;
        explosion.SendMessage("Collide", PlayerCollider());
        Assert.Equal(60, MonoSingleton<NewMovement>.Instance.hp);
    }

    /// <summary>
    /// The loop runs twice, with secrets 1 and 2. Each super-charge orb sets hp to 140 instead of
    /// 200, sets MainCode.overhealed, records its own secret number and is destroyed. The RED SOUL
    /// ORBS popup is expected in the log only on the first pass, so whatever records that it was
    /// shown must outlive the second Host.Play.
    /// </summary>
    [Fact]
    public void ARedSoulOrbGives140HpOnceWithItsPopupTheFirstTime()
    {
        foreach (int secret in new[] { 1, 2 })
        {
            Host.Play();
            var orb = Host.Make<Bonus>("orb");
            orb.superCharge = true;
            orb.secretNumber = secret;
            orb.breakEffect = new GameObject("break effect");
            orb.SendMessage("OnTriggerEnter", PlayerCollider());
            Assert.Equal(140, MonoSingleton<NewMovement>.Instance.hp);
            Assert.True(MainCode.overhealed);
            Assert.Equal(new[] { secret }, MonoSingleton<StatsManager>.Instance.newSecrets);
            Assert.Equal(secret == 1, Host.Log.Contains("RED SOUL ORBS"));
            // Assert.False relies on UnityEngine.Object's bool conversion, which is false once the
            // object is destroyed.
            Assert.False(orb);
        }
        // With Host.Play(null), Bonus.OnTriggerEnter's own hp = 200 applies.
        Host.Play(null);
        var gameOrb = Host.Make<Bonus>("orb");
        gameOrb.superCharge = true;
        gameOrb.SendMessage("OnTriggerEnter", PlayerCollider());
        Assert.Equal(200, MonoSingleton<NewMovement>.Instance.hp);
    }

    /// <summary>
    /// Builds a friendly 40-damage Projectile with a Rigidbody. With tagged set, it also carries
    /// PlayableStreetcleanerPatchID; without it, the projectile is one the sword cases expect the
    /// mod to leave alone, as the untouched enemy's null hitter shows.
    /// </summary>
    static Projectile Sword(bool tagged = true)
    {
        var sword = new GameObject("sword");
        sword.AddComponent<Rigidbody>();
        if (tagged)
            sword.AddComponent<PlayableStreetcleanerPatchID>();
        var projectile = sword.AddComponent<Projectile>();
        projectile.friendly = true;
        projectile.damage = 40;
        return projectile;
    }

    /// <summary>
    /// Every tagged sword hit takes 10 of 100 health, but the hitter depends on the type:
    /// heavypunch for Gutterman, punch for Swordsmachine and scsword for Filth. The sword is
    /// destroyed each time.
    /// </summary>
    [Fact]
    public void TheSwordHitsBreaksAndIsDeflectedByArmor()
    {
        Host.Play();
        foreach (var (type, hitter) in new[] { (EnemyType.Gutterman, "heavypunch"), (EnemyType.Swordsmachine, "punch"), (EnemyType.Filth, "scsword") })
        {
            EnemyIdentifier enemy = Enemy(type, Vector3.zero);
            Projectile sword = Sword();
            sword.SendMessage("Collided", enemy.GetComponent<SphereCollider>());
            Assert.Equal(hitter, enemy.hitter);
            Assert.Equal(90, enemy.health);
            Assert.False(sword);
        }

        // An Armor-tagged enemy 2 units ahead, with a layer-8 wall at 5, must turn the sword back
        // to -forward, keep it alive and take no damage.
        MonoSingleton<DefaultReferenceManager>.Instance.ineffectiveSound = new GameObject("ineffective");
        Host.Make<SphereCollider>("wall", new Vector3(0, 0, 5), 8);
        EnemyIdentifier armored = Enemy(EnemyType.Filth, new Vector3(0, 0, 2), 10, "Armor");
        Projectile deflected = Sword();
        deflected.SendMessage("Collided", armored.GetComponent<SphereCollider>());
        Assert.True(deflected);
        Assert.Equal(-Vector3.forward, deflected.transform.forward);
        Assert.Equal(100, armored.health);

        // A Breakable box and a Coin tagged Coin, hit by a sword with canHitCoin set: the box
        // breaks, the coin is shot, and both swords are destroyed.
        var box = Host.Make<Breakable>("box", Vector3.zero, 8);
        var coin = Host.Make<Coin>("coin");
        coin.tag = "Coin";
        Projectile breaker = Sword(), flipper = Sword();
        flipper.canHitCoin = true;
        breaker.SendMessage("Collided", box.gameObject.AddComponent<SphereCollider>());
        flipper.SendMessage("Collided", coin.gameObject.AddComponent<SphereCollider>());
        Assert.True(box.broken && coin.shot);
        Assert.False(breaker || flipper);

        EnemyIdentifier untouched = Enemy(EnemyType.Filth, Vector3.zero);
        Sword(false).SendMessage("Collided", untouched.GetComponent<SphereCollider>());
        Assert.Null(untouched.hitter);

        // An unfriendly tagged sword aimed at the player sets hittingPlayer in FPS mode but
        // explodes PlatformerMovement in Platformer mode. exploded is cleared on each pass because
        // the singleton keeps it.
        foreach (PlayerType mode in new[] { PlayerType.FPS, PlayerType.Platformer })
        {
            MonoSingleton<PlayerTracker>.Instance.playerType = mode;
            MonoSingleton<PlatformerMovement>.Instance.exploded = false;
            Projectile enemySword = Sword();
            enemySword.friendly = false;
            enemySword.target = new EnemyTarget { isPlayer = true };
            enemySword.SendMessage("Collided", PlayerCollider());
            Assert.Equal(mode == PlayerType.FPS, enemySword.hittingPlayer);
            Assert.Equal(mode == PlayerType.Platformer, MonoSingleton<PlatformerMovement>.Instance.exploded);
        }
    }

    /// <summary>
    /// Tagged and plain projectiles 10 units ahead both turn friendly, go from speed 20 to 100 and
    /// end up facing +forward. Only the tagged one goes from 40 to 60 damage, and only the plain
    /// one's explosionEffect is checked, against the punch's parriedProjectileHitObject.
    /// </summary>
    [Fact]
    public void ParriedProjectilesTurnFriendlyAndFasterAndTaggedOnesHitHarder()
    {
        Host.Play();
        var punch = Host.Make<Punch>("punch");
        punch.anim = punch.gameObject.AddComponent<Animator>();
        punch.parriedProjectileHitObject = new GameObject("parried hit");
        Projectile tagged = Sword(), plain = Sword(false), bullet = Sword(false);
        foreach (Projectile p in new[] { tagged, plain })
        {
            p.friendly = false;
            p.speed = 20;
            p.transform.position = new Vector3(0, 0, 10);
            punch.SendMessage("ParryProjectile", p);
            Assert.True(p.friendly);
            Assert.Equal(100, p.speed);
            Assert.Equal(Vector3.forward, p.transform.forward);
        }
        Assert.Equal(60, tagged.damage);
        Assert.Equal(40, plain.damage);
        Assert.Equal(punch.parriedProjectileHitObject, plain.explosionEffect);

        // A player bullet at speed 200 is boosted rather than turned: boosted and
        // alreadyBoostedProjectile are set, damage drops from 40 to 0, and its collider radius
        // becomes 2.
        bullet.playerBullet = true;
        bullet.speed = 200;
        bullet.gameObject.AddComponent<SphereCollider>();
        punch.SendMessage("ParryProjectile", bullet);
        Assert.True(bullet.boosted && punch.alreadyBoostedProjectile);
        Assert.Equal(0, bullet.damage);
        Assert.Equal(2f, bullet.GetComponent<SphereCollider>().radius);

        // Punch.ParryProjectile on its own only sets friendly, so speed stays at 20.
        Host.Play(null);
        Projectile unmodded = Sword(false);
        unmodded.friendly = false;
        unmodded.speed = 20;
        Host.Make<Punch>("punch").SendMessage("ParryProjectile", unmodded);
        Assert.True(unmodded.friendly);
        Assert.Equal(20, unmodded.speed);
    }

    /// <summary>
    /// A CopyPositionAndRotation carrying PlayableStreetcleanerPatchID follows its target and then
    /// destroys its own GameObject once the target is gone. The plain one just returns early on the
    /// null target and stays.
    /// </summary>
    [Fact]
    public void ATaggedCopyWhoseTargetIsGoneRemovesItself()
    {
        Host.Play();
        var target = new GameObject("sword");
        target.transform.position = new Vector3(1, 2, 3);
        var point = Host.Make<CopyPositionAndRotation>("grapple point");
        point.gameObject.AddComponent<PlayableStreetcleanerPatchID>();
        var plain = Host.Make<CopyPositionAndRotation>("plain");
        point.target = plain.target = target.transform;
        point.SendMessage("LateUpdate");
        Assert.Equal(target.transform.position, point.transform.position);

        // Object resolves to UnityEngine.Object here, because System is not imported.
        Object.Destroy(target);
        point.SendMessage("LateUpdate");
        plain.SendMessage("LateUpdate");
        Assert.False(point.gameObject);
        Assert.True(plain.gameObject);
    }
}
