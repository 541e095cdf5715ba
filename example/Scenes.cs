/*
 * Builds each demo scene in code. Load picks the builder for a name, empties the engine, registers
 * the builder under build index 0 and runs it once. Each builder makes GameObjects through Obj and
 * fills component fields directly, so the references a scene file would store are set before any
 * frame runs. Game sets up the jump game, with prefab templates in Resources and the objects
 * PlayerTest and DialogueSystem work with. Hair, Bear and Rope set up physics demos, and the last
 * two share Ground.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code as the scene files would hold them. The chosen scene is build index 0.
/// </summary>
public static class Scenes
{
    public static bool Load(string scene)
    {
        // Any other name gives null, and Load returns false before touching the engine. The cast
        // gives the conditional chain a delegate type.
        System.Action build = scene == "game" ? Game : scene == "hair" ? Hair : scene == "bear" ? Bear : scene == "rope" ? (System.Action)Rope : null;
        if (build == null)
            return false;
        // Reset comes first, so the objects, invokes and resources of a scene loaded earlier are
        // gone before build adds new ones.
        Engine.Reset();
        // The game scene is registered as Game, and the others under the name given.
        SceneManager.Register(0, scene == "game" ? "Game" : scene, build);
        build();
        return true;
    }

    /// <summary>
    /// SetParent with false keeps the local values, so position is taken relative to the parent, or
    /// in world space when the parent is null.
    /// </summary>
    static GameObject Obj(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Game()
    {
        // Resources.Add takes a GameObject out of Engine.objects, so these templates get no frames
        // and GameObject.Find does not see them. Copies made by Instantiate are new GameObjects
        // and so take part.
        Resources.Add("Prefabs/TargetEntity", Target("TargetEntity", Vector3.zero));
        var resPf = Obj("resPf", Vector3.zero);
        resPf.AddComponent<ParticleSystem>().Play();
        Resources.Add("Prefabs/resPf", resPf);

        // A 20 by 1 by 20 box centred at y = -0.5 has its top at y = 0, where the player starts.
        Obj("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        GameObject target = Target("TargetEntity", new Vector3(0, 5, 1));
        target.transform.localScale = new Vector3(3, 3, 3);

        var player = Obj("Player", Vector3.zero);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        var effect = Obj("Effect", Vector3.zero, player.transform);
        Obj("TopPoint", Vector3.zero, player.transform, "topPoint").AddComponent<SphereCollider>().radius = 0.2f;

        var camera = Obj("MainCamera", new Vector3(0, 3, -10), null, "MainCamera");
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<CameraFollow>();
        follow.target = player.transform;

        // The object must be named DialogueSystem, because DialogueSystem.Instance looks it up by
        // that name.
        var dialogue = Obj("DialogueSystem", Vector3.zero);
        var panel = Obj("DialoguePanel", Vector3.zero, dialogue.transform);
        var ds = dialogue.AddComponent<DialogueSystem>();
        ds.dialoguePanel = panel;
        ds.nameText = Obj("NameText", Vector3.zero, panel.transform).AddComponent<Text>();
        ds.dialogueText = Obj("LineText", Vector3.zero, panel.transform).AddComponent<Text>();
        // The panel is deactivated after its texts are made, so it and its children stay inactive
        // in the hierarchy until CreatDialogue shows it.
        panel.SetActive(false);

        var pt = player.AddComponent<PlayerTest>();
        pt.targetEntity = target;
        pt.upForce = 500;
        pt.ps = effect.AddComponent<ParticleSystem>();
        effect.AddComponent<AudioSource>();
        pt.playerEffectTime = 0.2f;
        pt.storeAudio = new[] { Clip("store") };
        pt.playerAudio = new[] { Clip("jump1"), Clip("jump2") };
        pt.xuliAudio = Clip("charge");
        pt.slider = Obj("Slider", Vector3.zero).AddComponent<Slider>();
        pt.storeRewardText = Obj("ScoreText", Vector3.zero).AddComponent<Text>();
        pt.hightText = Obj("HeightText", Vector3.zero).AddComponent<Text>();
        pt.diePanel = Obj("DiePanel", Vector3.zero);
        pt.diePanel.SetActive(false);
        // strs, nameStrs and auds are read at the same index, one dialogue line per entry, so they
        // must keep the same length; here it is two.
        pt.strs = new[] { "你已经跳得很高了。", "再往上就是云层。" };
        pt.nameStrs = new[] { "向导", "向导" };
        pt.auds = new[] { Clip("talk1"), Clip("talk2") };
        pt.talkaudioSource = dialogue.AddComponent<AudioSource>();
        pt.diaHight = 8;
    }

    static GameObject Target(string name, Vector3 position)
    {
        var go = Obj(name, position);
        // The target is turned 90 degrees about y. Its reward text is a child one unit above the
        // origin, hidden, with a fully transparent material.
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The box lies under the target's origin, so a player landing on it stands at the target's height.
        go.AddComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
        go.AddComponent<Renderer>();
        var text = Obj("RewardText", new Vector3(0, 1, 0), go.transform);
        text.AddComponent<TextMesh>();
        text.AddComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        text.SetActive(false);
        go.AddComponent<TargetEntity>().rewardText = text;
        return go;
    }

    static void Hair()
    {
        // No ground in the stand-in: the body's Rigidbody is kinematic so that it does not fall.
        var body = Obj("Body", Vector3.zero);
        body.AddComponent<Animator>();
        body.AddComponent<Rigidbody>().isKinematic = true;
        // A hair chain hanging out backward from the head; its first bone is the root itself.
        Transform bone = Obj("Hair", new Vector3(0, 1.6f, -0.1f), body.transform, "HairTest").transform;
        bone.localRotation = Quaternion.Euler(-90, 0, 0);
        // Each bone sits 0.2 along its parent's local y. The root's -90 degrees about x turns that
        // to world -z, so End lies at (0, 1.6, -0.9).
        foreach (string name in new[] { "hairPlait_L", "Bone2", "Bone3", "End" })
            bone = Obj(name, new Vector3(0, 0.2f, 0), bone).transform;

        // Sphere and Wind carry only their tags.
        Obj("Sphere", new Vector3(0, 0.9f, -0.5f), null, "Sphere");
        var wind = Obj("Wind", new Vector3(-2, 1.6f, -0.5f), null, "Wind");
        // Turned 90 degrees about y, the wind's forward axis is world +x, pointing toward the body
        // from x = -2.
        wind.transform.rotation = Quaternion.Euler(0, 90, 0);
        var bc = body.AddComponent<BodyController>();
        bc.windObj = wind.transform;
        Obj("Setup", Vector3.zero).AddComponent<DynamicalSetup>();

        var camera = Obj("MainCamera", new Vector3(0, 2, -5), null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<Demo02Camera>().follow = body.transform;

        var cc = Obj("CameraRig", new Vector3(0, 5, 0)).AddComponent<CameraControl>();
        cc.cameraMoveSpeed_x = 1;
        var sun = Obj("Sun", new Vector3(0, 20, 0));
        sun.AddComponent<Light>();
        sun.AddComponent<SunControl>().sunRotationSpeed_y = 5;
        var clouds = Obj("Clouds", new Vector3(0, 30, 0)).AddComponent<CloudsControl>();
        clouds.cloudsMoveSpeed_x = 2;
        clouds.cloudsMoveSpeed_z = -1;
        var fire = Obj("FireLight", new Vector3(1, 0.5f, 1));
        fire.AddComponent<Light>();
        fire.AddComponent<FireLightControl>();
    }

    // The camera looks straight down on the plane; the plane's top lies at y = -0.05.
    static Collider Ground()
    {
        var camera = Obj("MainCamera", new Vector3(0, 10, 0), null, "MainCamera");
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();
        var plane = Obj("Plane", new Vector3(0, -0.1f, 0)).AddComponent<BoxCollider>();
        plane.size = new Vector3(20, 0.1f, 20);
        return plane;
    }

    static void Bear()
    {
        Collider plane = Ground();
        // The terrain's origin sits at (-50, -1, -50), below the plane.
        var terrain = Obj("Terrain", new Vector3(-50, -1, -50)).AddComponent<TerrainCollider>();
        var bear = Obj("Bear", Vector3.zero);
        // Kinematic: only BearControl moves the bear, by its drag and then its last drag step.
        bear.AddComponent<Rigidbody>().isKinematic = true;
        var bc = bear.AddComponent<BearControl>();
        bc.bearCollider = bear.AddComponent<CapsuleCollider>();
        bc.planeCollider = plane;
        bc.terrianCollider = terrain;
    }

    static void Rope()
    {
        Collider plane = Ground();
        var end = Obj("RopeEnd", new Vector3(0, 2, 0));
        var rc = end.AddComponent<RopeController>();
        rc.ropeCollider = end.AddComponent<SphereCollider>();
        rc.ropeCollider.radius = 0.3f;
        rc.planeCollider = plane;
        // The bear starts one unit below the rope end, matching attach.offset of (0, -1, 0).
        var bear = Obj("Bear", new Vector3(0, 1, 0));
        var attach = bear.AddComponent<Attach>();
        attach.ropeEnd = end.transform;
        attach.bear = bear.transform;
        attach.offset = new Vector3(0, -1, 0);
    }
}
