/*
 * Loads the hair scene, where a PhysicalBoneManager drives the Hair bone chain. The tests check
 * sag, stiffness, frozen bones, per-bone attributes, colliders and wind by reading bone positions
 * after runs of frames. Start reloads the scene, seeds Random and runs one frame so the manager
 * exists. It then sets the wind flag and drops the sphere to y -20 unless a test asks for it. Tips
 * and Free read world positions by object name, and Turned compares a bone's local up axis with a
 * saved rotation. Tests call Start again between cases, so one case's changes do not reach the
 * next.
 */
using Action = System.Action<UnityEngine.GameObject>;
using Math = System.Math;
using StringWriter = System.IO.StringWriter;
using System.Linq;
using MelroNex;
using UnityEngine;
using Xunit;
using static Play;

// MelroNex dynamic bones, as DynamicalSetup joins them in the example's hair scene (10 frames a second).
public class HairTests
{
    PhysicalBoneManager manager;
    PhysicalBone hair;

    // Sets the hair up; without wind, and with the sphere moved out of the way unless asked for.
    void Start(bool wind = false, bool sphere = false)
    {
        Scenes.Load("hair");
        Random.InitState(1);
        Frames(1);
        manager = Object.FindObjectsOfType<PhysicalBoneManager>()[0];
        manager.receiveWind = wind;
        hair = Find("Hair").GetComponent<PhysicalBone>();
        if (!sphere)
            Find("Sphere").transform.position = new Vector3(0, -20, 0);
    }

    /// <summary>
    /// Index 3 is the End tip, which the sag and wind checks read.
    /// </summary>
    static Vector3[] Tips() => new[] { "hairPlait_L", "Bone2", "Bone3", "End" }.Select(n => Find(n).transform.position).ToArray();

    // The tips of the bones that move: hairPlait_L is frozen, so Bone2's place is not kept out of colliders.
    static Vector3[] Free() => new[] { "hairPlait_L", "Bone3", "End" }.Select(n => Find(n).transform.position).ToArray();

    /// <summary>
    /// This gives the angle in degrees between the saved and the current local up directions.
    /// </summary>
    static float Turned(string bone, Quaternion from) => Vector3.Angle(from * Vector3.up, Find(bone).transform.localRotation * Vector3.up);

    [Fact]
    public void DynamicalSetupSetsUpTheHairOnItsFirstUpdate()
    {
        Start(wind: true, sphere: true);
        Assert.Same(Find("Setup"), manager.gameObject);
        Assert.Equal(new[] { hair }, manager.boneRoots);
        // These are the values the setup gives the root.
        Assert.Equal((10f, 14f, 0.04f), (hair.stiffness, hair.airFriction, hair.radius));
        Assert.True(hair.getBoneAttribute("hairPlait_L").freezed);
        Assert.Equal(0.5f, Find("Sphere").GetComponent<SphereCollider>().radius);
        Assert.Same(Find("Sphere"), manager.globalColliders.Single().gameObject);
        Assert.NotNull(Find("Wind").GetComponent<PhysicalBoneWindZone>());
    }

    [Fact]
    public void ChainSagsUnderGravityAndSettles()
    {
        Start();
        Frames(60);
        Vector3[] sagged = Tips();
        Assert.True(sagged[3].y < 1.2f);
        // Without wind the chain stays in the x = 0 plane.
        Assert.True(Math.Abs(sagged[3].x) < 1e-3f);
        Frames(10);
        // Settled means no tip moves more than 0.01 over ten frames.
        Assert.True(Tips().Zip(sagged, (a, b) => (a - b).magnitude).Max() < 0.01f);

        // A stiff chain springs back toward its pose, straight out behind the head.
        hair.stiffness = 2000;
        Frames(30);
        Assert.True(Tips()[3].y > 1.5f);

        // With the high stiffness fix the first tween starts where the bones are, not offset by their place in the world.
        Start();
        hair.highStiffnessTweenFix = true;
        Vector3[] start = Tips();
        Frames(1);
        // With the fix on, the first frame moves every tip less than 0.1.
        Assert.True(Tips().Zip(start, (a, b) => (a - b).magnitude).Max() < 0.1f);
    }

    [Fact]
    public void FrozenBoneKeepsItsPoseAndAnAttributeReplacesTheRoots()
    {
        Start();
        Quaternion plait = Find("hairPlait_L").transform.localRotation, bone2 = Find("Bone2").transform.localRotation, bone3 = Find("Bone3").transform.localRotation;
        // useIndividualAttribute makes this bone use its own stiffness instead of the root's.
        BoneAttribute stiff = new BoneAttribute { useIndividualAttribute = true, stiffness = 2000 };
        // It returns true for a bone it knows and stores the very instance given.
        Assert.True(hair.setBoneAttribute("Bone3", stiff));
        Assert.Same(stiff, hair.getBoneAttribute("Bone3"));
        Frames(40);
        Assert.True(Turned("hairPlait_L", plait) < 0.01f);
        Assert.True(Turned("Bone2", bone2) > 5);
        // The frozen bone turns under 0.01 degrees, the free Bone2 turns more than 5, and the
        // stiff Bone3 turns under 3.
        Assert.True(Turned("Bone3", bone3) < 3);
    }

    [Fact]
    public void CollidersKeepTheTipsOutside()
    {
        // The scene's sphere, radius 0.5, under the hanging chain; bone radius 0.04.
        Start(sphere: true);
        Frames(60);
        float[] gaps = Free().Select(t => (t - Find("Sphere").transform.position).magnitude).ToArray();
        // The sphere's radius 0.5 plus the bone radius 0.04 gives 0.54, less 0.02 tolerance.
        // Staying under 0.6 shows the tips rest against the sphere.
        Assert.True(gaps.Min() > 0.54f - 0.02f);
        Assert.True(gaps.Min() < 0.6f);

        // Each case pairs a collider setup with the signed gap from a tip to its surface, plus the
        // bone radius. The capsule lies along z at height 0.9, so its gap is the distance from
        // that axis minus 0.3 + 0.04. The box's top and the terrain's surface are both at 1.2, so
        // their gap is the height above 1.24.
        var shapes = new (Action add, System.Func<Vector3, float> gap)[]
        {
            (g => { var c = g.AddComponent<CapsuleCollider>(); c.radius = 0.3f; c.height = 2; c.direction = 2; },
                t => new Vector3(t.x, t.y - 0.9f, 0).magnitude - 0.34f),
            (g => g.AddComponent<BoxCollider>().size = new Vector3(1, 0.6f, 1), t => t.y - 1.24f),
            (g => { g.transform.position = new Vector3(-5, 1.2f, -5); g.AddComponent<TerrainCollider>().terrainData.size = new Vector3(10, 1, 10); },
                t => t.y - 1.24f),
        };
        foreach (var (add, gap) in shapes)
        {
            Start();
            // Clearing leaves the obstacle as the only global collider.
            manager.globalColliders.Clear();
            var obstacle = new GameObject("Obstacle");
            obstacle.transform.position = new Vector3(0, 0.9f, -0.5f);
            // For the terrain, add runs after the position above and moves the obstacle to its own
            // corner.
            add(obstacle);
            manager.addGlobalCollider(obstacle.AddComponent<PhysicalBoneCollider>());
            Frames(60);
            float[] g = Free().Select(gap).ToArray();
            // The collider's type names the failing case in the assertion message.
            Assert.True(g.Min() > -0.02f, obstacle.GetComponents<Collider>()[0].GetType().Name);
            Assert.True(g.Min() < 0.05f, obstacle.GetComponents<Collider>()[0].GetType().Name);
        }

        Start();
        var other = new GameObject("Other");
        other.AddComponent<CharacterController>();
        var unsupported = other.AddComponent<PhysicalBoneCollider>();
        var log = new StringWriter();
        // Console output is captured for one frame and then sent back to standard output.
        System.Console.SetOut(log);
        Frames(1);
        System.Console.SetOut(new System.IO.StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("UnityException", log.ToString());
        // A collider on a CharacterController logs a UnityException and is disabled.
        Assert.False(unsupported.enabled);
    }

    [Fact]
    public void WindZoneBlowsAlongItsForward()
    {
        Start(wind: true);
        Frames(40);
        // The wind pushes the End tip along +x.
        Assert.True(Tips()[3].x > 0.1f);

        // Spherical: away from the zone, half the force at half the radius, none past it.
        var zone = Find("Wind").GetComponent<PhysicalBoneWindZone>();
        Vector3 directional = zone.getWindForce(manager.transform);
        zone.windMode = WindZoneMode.Spherical;
        // A radius of twice the distance puts the manager at half the radius, where the force is
        // half the directional one.
        zone.radius = 2 * Vector3.Distance(zone.transform.position, manager.transform.position);
        Vector3 spherical = zone.getWindForce(manager.transform);
        Assert.Equal(directional.magnitude / 2, spherical.magnitude, 3);
        Assert.True(Vector3.Angle(spherical, manager.transform.position - zone.transform.position) < 0.1f);
        // The radius becomes two thirds of the distance, so the manager is outside it and the
        // force is zero.
        zone.radius /= 3;
        Assert.Equal(Vector3.zero, zone.getWindForce(manager.transform));
    }
}
