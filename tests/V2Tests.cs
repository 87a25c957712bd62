/*
 * Builds a small V2 boss and beam objects by hand, runs their Unity messages with SendMessage, and
 * checks how the mod changes them. With the mod on, V2 loses some wing pieces and takes the
 * bundle's wing texture and material, and its boss bar is renamed and enabled. With the mod off,
 * it is left alone. Beams tagged with PlayableStreetcleanerPatchID stop at the first thing they
 * hit, while untagged beams stay at full length. PlySCBeam records where and at what angle its
 * beam hits.
 */
using System.Linq;
using PlayableStreetcleaner;
using PlayableStreetcleaner.IdentifierCode;
using UnityEngine;
using Xunit;

public class V2Tests
{
    /// <summary>
    /// A wing trail with eight wing_n children, two wing textures, a model with V2 and V2 wings
    /// materials, and a disabled boss bar named V2.
    /// </summary>
    static V2 MakeV2()
    {
        var v2 = Host.Make<V2>("V2");
        var trail = Host.Make<TrailRenderer>("Wings");
        trail.transform.SetParent(v2.transform, false);
        for (int i = 1; i <= 8; i++)
            new GameObject("wing_" + i).transform.SetParent(trail.transform, false);
        v2.wingTrails = new[] { trail };
        v2.wingTextures = new Texture[] { new Texture2D { name = "v2wing" }, new Texture2D { name = "other" } };
        var model = Host.Make<MeshRenderer>("v2_mdl");
        model.transform.SetParent(v2.transform, false);
        model.materials = new[] { new Material { name = "V2" }, new Material { name = "V2 wings" } };
        model.gameObject.AddComponent<EnemySimplifier>();
        var bar = v2.gameObject.AddComponent<BossHealthBar>();
        bar.bossName = "V2";
        bar.enabled = false;
        return v2;
    }

    /// <summary>
    /// The messages are sent in this fixed order: V2 Start, model Start, then V2 Awake and Update.
    /// </summary>
    static void Run(V2 v2)
    {
        v2.SendMessage("Start");
        v2.transform.Find("v2_mdl").SendMessage("Start");
        v2.SendMessage("Awake");
        v2.SendMessage("Update");
    }

    [Fact]
    public void V2BecomesTheForgottenPrototypeWhileTheModIsOn()
    {
        Host.Play();
        V2 v2 = MakeV2();
        Transform wings = v2.wingTrails[0].transform;
        // Predict the surviving wings by replaying seed 7: one roll t from 1 to 8 per wing, in
        // child order, removes names containing wing_t or wing_(t-1). For example, t = 3 removes
        // wing_3 and wing_2. Reseeding before Run makes the assertion expect the same sequence
        // from V2.
        Random.InitState(7);
        string[] kept = wings.Cast<Transform>().Select(w => w.name)
            .Where(n => { int t = Random.Range(1, 9); return !n.Contains("wing_" + t) && !n.Contains("wing_" + (t - 1)); }).ToArray();
        Random.InitState(7);
        Run(v2);

        Assert.Equal(kept, wings.Cast<Transform>().Select(w => w.name));
        // At least one wing must have been removed.
        Assert.True(kept.Length < 8);
        // Only the first wing texture is replaced, with the bundle's v2wing.png; the second is
        // kept.
        Assert.Equal(MainCode.FetchFromBundle<Texture>("v2wing.png", true), v2.wingTextures[0]);
        Assert.Equal("other", v2.wingTextures[1].name);
        var model = v2.GetComponentInChildren<MeshRenderer>();
        // The main material becomes v1mat, and the second material shows the new wing texture.
        Assert.Equal("v1mat", model.material.name);
        Assert.Equal(v2.wingTextures[0], model.materials[1].mainTexture);
        Assert.Equal("FORGOTTEN PROTOTYPE", v2.GetComponent<BossHealthBar>().bossName);
        Assert.True(v2.GetComponent<BossHealthBar>().enabled);

        // With the mod off, every wing, material name and boss bar setting stays as built.
        Host.Play(null);
        v2 = MakeV2();
        Run(v2);
        Assert.Equal(8, v2.wingTrails[0].transform.childCount);
        Assert.Equal("V2", v2.GetComponentInChildren<MeshRenderer>().material.name);
        Assert.Equal("V2", v2.GetComponent<BossHealthBar>().bossName);
        Assert.False(v2.GetComponent<BossHealthBar>().enabled);
    }

    /// <summary>
    /// A tagged beam carries PlayableStreetcleanerPatchID; every beam starts with one second of
    /// damage cooldown.
    /// </summary>
    static BeamgunBeam Beam(bool tagged)
    {
        var beam = Host.Make<BeamgunBeam>("beam");
        if (tagged)
            beam.gameObject.AddComponent<PlayableStreetcleanerPatchID>();
        beam.line = beam.gameObject.AddComponent<LineRenderer>();
        beam.hitParticle = new GameObject("hit particle");
        beam.playerDamageCooldown = 1f;
        return beam;
    }

    [Fact]
    public void TaggedBeamsDrawToTheirFirstHit()
    {
        Host.Play();
        // A default SphereCollider has a radius of 0.5, so a wall centred at z 10 on layer 8 is
        // hit at z 9.5.
        Host.Make<SphereCollider>("wall", new Vector3(0, 0, 10), 8);
        BeamgunBeam tagged = Beam(true), plain = Beam(false);
        tagged.SendMessage("Update");
        plain.SendMessage("Update");
        Assert.Equal(new Vector3(0, 0, 9.5f), tagged.line.GetPosition(1));
        Assert.Equal(new Vector3(0, 0, 9.5f), tagged.hitParticle.transform.position);
        // The untagged beam ignores the wall and keeps its full length of 100.
        Assert.Equal(new Vector3(0, 0, 100), plain.line.GetPosition(1));

        // The tagged beam starts its line at fakeStartPoint; aimed straight up at nothing, it ends
        // 100 units up.
        tagged.fakeStartPoint = new Vector3(1, 1, 1);
        tagged.transform.forward = Vector3.up;
        tagged.SendMessage("Update");
        Assert.Equal(new Vector3(1, 1, 1), tagged.line.GetPosition(0));
        Assert.Equal(new Vector3(0, 100, 0), tagged.line.GetPosition(1));

        // Under the camera, the tagged beam's cooldown stays at 1 while the untagged one counts
        // down.
        tagged.transform.SetParent(MonoSingleton<CameraController>.Instance.transform, true);
        tagged.SendMessage("FixedUpdate");
        plain.SendMessage("FixedUpdate");
        Assert.Equal(1f, tagged.playerDamageCooldown);
        Assert.True(plain.playerDamageCooldown < 1f);
    }

    [Fact]
    public void PlySCBeamTracksWhereItsBeamHits()
    {
        Host.Play();
        var beam = Host.Make<PlySCBeam>("beam");
        beam.SendMessage("Start");
        beam.SendMessage("Update");
        // With nothing in the way, the hit point is 100 units ahead.
        Assert.Equal(new Vector3(0, 0, 100), beam.hitPosition);
        Host.Make<SphereCollider>("wall", new Vector3(0, 0, 10), 8);
        beam.SendMessage("Update");
        Assert.Equal(new Vector3(0, 0, 9.5f), beam.hitPosition);
        // The hit rotation points forward back along -forward, facing back toward the beam from
        // the sphere's front surface.
        Assert.Equal(-Vector3.forward, beam.hitRotation * Vector3.forward);
    }
}
