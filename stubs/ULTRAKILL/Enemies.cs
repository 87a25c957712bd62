// Stand-in for ULTRAKILL's enemies, weapons and level objects (the game, a host program): each patched method under
// the game's name and parameter names, its body the least the game does that the mod relies on. Not the game's code.
using System.Collections.Generic;
using UnityEngine;

public enum EnemyType { Cerberus, Drone, Filth, Gutterman, HideousMass, Idol, MaliciousFace, Sisyphus, Soldier, Streetcleaner, Swordsmachine, Turret, V2, Virtue }
public enum HitterAttribute { Electricity }
public enum GoreType { Small, Body, Limb, Head }
public enum AffectedSubjects { All, PlayerOnly, EnemiesOnly }
public enum HomingType { None, Gradual, Loose, Instant }
public enum LMD { Environment, EnvironmentAndBigEnemies, Player }

public static class LayerMaskDefaults
{
    public static LayerMask Get(LMD mask) => mask switch
    {
        LMD.Environment => (1 << 8) | (1 << 24),
        LMD.EnvironmentAndBigEnemies => (1 << 8) | (1 << 24) | (1 << 11),
        _ => 1 << 2,
    };
}

public class EnemyTarget
{
    public bool isPlayer;
}

public class EnemyIdentifier : MonoBehaviour
{
    public EnemyType enemyType;
    public float health;
    public bool dead, blessed, ignorePlayer, attackEnemies, prioritizeEnemiesUnlessAttacked;
    public string overrideFullName;
    public string hitter;
    public List<string> hitterWeapons = new List<string>();
    public List<HitterAttribute> hitterAttributes = new List<HitterAttribute>();
    public GameObject weakPoint;

    void Start() { }

    public void Death(bool fromExplosion) => dead = true;

    public void DeliverDamage(GameObject target, Vector3 force, Vector3 hitPoint, float multiplier, bool tryForExplode, float critMultiplier = 0f,
        GameObject sourceWeapon = null, bool ignoreTotalDamageTakenMultiplier = false, bool fromExplosion = false) => health -= multiplier;

    public static bool CheckHurtException(EnemyType attacker, EnemyType receiver, EnemyTarget attackTarget = null) => false;
}

public class EnemyIdentifierIdentifier : MonoBehaviour
{
    public EnemyIdentifier eid;
}

public class Machine : MonoBehaviour
{
    public float health;
    public bool noFallDamage;
}

public class Zombie : MonoBehaviour
{
    public bool grounded;
    public ZombieProjectiles zp;
}

public class ZombieProjectiles : MonoBehaviour
{
    public int difficulty;
    public void Block(Vector3 attackPosition) { }
}

public class Streetcleaner : MonoBehaviour
{
    // The game's walk: on toward where it faces.
    void Update() => transform.position += transform.forward * Time.deltaTime;
}

public class BulletCheck : MonoBehaviour
{
    // The game's deflection: what flies in is sent back.
    void OnTriggerEnter(Collider other) => other.transform.forward = -other.transform.forward;
}

public class CopyPositionAndRotation : MonoBehaviour
{
    public Transform target;
    public bool copyPosition = true, copyRotation = true;

    void LateUpdate()
    {
        if (target == null)
            return;
        if (copyPosition)
            transform.position = target.position;
        if (copyRotation)
            transform.rotation = target.rotation;
    }
}

public class Flammable : MonoBehaviour
{
    public bool playerOnly, enemyOnly, burning;
    public void Burn(float newHeat, bool noInstaDamage = false) => burning = true;
}

public class Bleeder : MonoBehaviour
{
    public EnemyType[] ignoreTypes = new EnemyType[0];
    public List<GoreType> gore = new List<GoreType>();
    public void GetHit(Vector3 point, GoreType type, bool fromExplosion = false) => gore.Add(type);
}

public class Breakable : MonoBehaviour
{
    public bool unbreakable, precisionOnly, playerOnly, accurateExplosionsOnly, crate, broken;
    public void Break() => broken = true;
}

public class Glass : MonoBehaviour
{
    public bool broken;
    public void Shatter() => broken = true;
}

public class ThrownSword : MonoBehaviour
{
    public bool deflected;
}

public class Coin : MonoBehaviour
{
    public bool shot;
    public EnemyTarget customTarget;
    public void DelayedEnemyReflect() => shot = true;
    public void Punchflection() => shot = true;
}

public class ContinuousBeam : MonoBehaviour
{
    public LineRenderer lr;
    public GameObject impactEffect;
    public float beamWidth = 0.35f, damage, playerCooldown;
    public LayerMask hitMask, environmentMask;
    public bool canHitPlayer = true, canHitEnemy = true, enemy;
    public EnemyType safeEnemyType;
    public EnemyTarget target;
    public List<EnemyIdentifier> hitEnemies = new List<EnemyIdentifier>();
    public List<float> enemyCooldowns = new List<float>();

    void Start() => lr = GetComponent<LineRenderer>();

    // The game's beam: no reach limit.
    void Update()
    {
        lr.SetPosition(0, transform.position);
        lr.SetPosition(1, transform.position + transform.forward * 999f);
    }
}

public class Explosion : MonoBehaviour
{
    public int damage, playerDamageOverride = -1;
    public float maxSize = 1f, enemyDamageMultiplier = 1f;
    public bool enemy, hasHitPlayer, rocketExplosion, ultrabooster, friendlyFire, unblockable, electric, ignite = true;
    public LayerMask lmask;
    public AffectedSubjects canHit;
    public string hitterWeapon;
    public GameObject sourceWeapon;
    public HashSet<int> hitColliders = new HashSet<int>();
    public List<EnemyType> toIgnore = new List<EnemyType>();

    // The game's blast: the player takes the whole damage.
    void Collide(Collider other)
    {
        if (other.CompareTag("Player") && hitColliders.Add(other.GetInstanceID()))
            MonoSingleton<NewMovement>.Instance.GetHurt(damage, true);
    }
}

public class Projectile : MonoBehaviour
{
    public bool active = true, friendly, hittingPlayer, spreaded, keepTrail, explosive, canHitCoin, boosted, playerBullet,
        precheckForCollisions, ignoreExplosions;
    public float damage, enemyDamageMultiplier = 1f, speed, turnSpeed;
    public EnemyTarget target;
    public Rigidbody rb;
    public NewMovement nmov;
    public EnemyType safeEnemyType;
    public List<Collider> alreadyDeflectedBy = new List<Collider>();
    public List<EnemyIdentifier> alreadyHitEnemies = new List<EnemyIdentifier>();
    public string bulletType, weaponType;
    public GameObject sourceWeapon, explosionEffect;
    public HomingType homingType;

    void Awake() => rb = GetComponent<Rigidbody>();

    // The game's hit: the projectile is spent.
    void Collided(Collider other)
    {
        active = false;
        Destroy(gameObject);
    }

    public void KeepTrail() { }
    public void Explode() { }
    public void CreateExplosionEffect() { }
}

public class ProjectileSpread : MonoBehaviour
{
    public bool parried;
    public List<EnemyIdentifier> hitEnemies = new List<EnemyIdentifier>();
    public void ParriedProjectile() => parried = true;
}

public class Punch : MonoBehaviour
{
    public GameObject parriedProjectileHitObject;
    public bool alreadyBoostedProjectile;
    public Animator anim;

    public void Parry() => MonoSingleton<TimeController>.Instance.ParryFlash();

    public static Vector3 GetParryLookTarget()
    {
        Transform camera = MonoSingleton<CameraController>.Instance.transform;
        return camera.position + camera.forward * 100f;
    }

    // The game's parry: the projectile is the player's now.
    void ParryProjectile(Projectile proj) => proj.friendly = true;
}

public class Bonus : MonoBehaviour
{
    public bool activated, ghost, tutorial, superCharge;
    public GameObject breakEffect;
    public int secretNumber;

    // The game's soul orb: 200 hp.
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") || activated)
            return;
        activated = true;
        if (superCharge)
            MonoSingleton<NewMovement>.Instance.hp = 200;
        Destroy(gameObject);
    }
}

public class V2 : MonoBehaviour
{
    public TrailRenderer[] wingTrails;
    public Texture[] wingTextures;
    public bool active = true;
    void Start() { }
    void Update() { }
}

public class BossHealthBar : MonoBehaviour
{
    public string bossName;
    void Awake() { }
}

public class EnemySimplifier : MonoBehaviour
{
    public enum MaterialState { Initial, Simplified, Enraged, EnragedSimplified }

    public LayerMask lmask;
    public Renderer meshrenderer;
    public Material currentMaterial, originalMaterial, originalMaterial2, originalMaterial3, enragedMaterial,
        simplifiedMaterial, simplifiedMaterial2, simplifiedMaterial3, enragedSimplifiedMaterial;
    public Material[] matList;
    public Dictionary<MaterialState, Material> materialDict;
    public OptionsManager oman;
    public GameObject player;
    public Transform enemyRootTransform;
    public bool hasSimplifiedMaterial, hasEnragedSimplified, neverOutlineAndRemoveSimplifier, active = true;

    void Start()
    {
        meshrenderer = GetComponent<Renderer>();
        originalMaterial = currentMaterial = meshrenderer.material;
    }

    public void TryRemoveSimplifier() { }
    public void UpdateColors() { }
    public void SetOutline(bool forceOff) { }
}

public class BeamgunBeam : MonoBehaviour
{
    public LineRenderer line;
    public GameObject hitParticle;
    public Vector3 fakeStartPoint, hitPosition;
    public bool canHitPlayer;
    public float playerDamageCooldown;

    void FixedUpdate() => playerDamageCooldown = Mathf.MoveTowards(playerDamageCooldown, 0f, Time.deltaTime);

    // The game's beam: straight ahead, 100 units.
    void Update()
    {
        hitPosition = transform.position + transform.forward * 100f;
        line.SetPosition(0, transform.position);
        line.SetPosition(1, hitPosition);
    }
}
