/*
 * Plays the jump game's scene frame by frame and checks charging, jumping, landing, scoring, death
 * and rebirth, the height text, the dialogue that blocks input, and the camera follow. Each test
 * first calls Start, which reloads the scene, seeds Random, runs one frame and caches the player
 * and the TopPoint collider. Jump drives the simulated mouse button. Land waits for the player to
 * climb and then sends the target the trigger message that contact would send. Tests that land
 * call Jump and then Land, in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// The jump game, in the example's game scene.
public class GameTests
{
    /// <summary>
    /// Cached by Start. After a rebirth this reference reads as null, so the new player is fetched
    /// again through PlayerTest.Instance.
    /// </summary>
    PlayerTest player;
    /// <summary>
    /// Passed as the argument of every OnTriggerEnter message, so the target reacts as if the
    /// player's top point touched it.
    /// </summary>
    Collider topPoint;

    void Start()
    {
        Scenes.Load("game");
        // A fixed seed makes the random target placement repeat, so the range checks on the next
        // target give the same result on every run.
        Random.InitState(1);
        // One frame lets the scene's objects run before the player and TopPoint are read.
        Frames(1);
        player = PlayerTest.Instance;
        topPoint = Find("TopPoint").GetComponent<Collider>();
    }

    // Holds the button for the given frames, then releases it; Jump(1) is a click.
    void Jump(int held)
    {
        Input.SetMouseButton(true);
        Frames(held);
        Input.SetMouseButton(false);
        // The extra frame lets the game see the release before the caller goes on.
        Frames(1);
    }

    // Runs frames until the player rises to the target's top, then enters its trigger there.
    void Land(GameObject target)
    {
        // The loop is capped at 48 frames, so if the player never climbs past the target's y, the
        // trigger is still sent and the test's own checks decide.
        for (int i = 0; i < 48 && player.transform.position.y < target.transform.position.y; i++)
            Frames(1);
        // SendMessage calls the handler directly, without waiting for physics to detect the
        // contact.
        target.SendMessage("OnTriggerEnter", topPoint);
    }

    [Fact]
    public void HoldingChargesAndReleasingJumpsThenLands()
    {
        Start();
        var audio = player.GetComponent<AudioSource>();
        var animator = player.GetComponent<Animator>();
        Input.SetMouseButton(true);
        Frames(30);
        Assert.True(player.slider.gameObject.activeSelf);
        // Thirty held frames give 0.5, so the charge grows by 1/60 a frame.
        Assert.Equal(0.5f, player.slider.value, 3);
        Assert.Equal("charge", audio.clip.name);

        Input.SetMouseButton(false);
        Frames(3);
        Assert.False(player.slider.gameObject.activeSelf);
        Assert.Equal(true, animator.parameters["Jump"]);
        Assert.StartsWith("jump", audio.clip.name);
        // upForce 500 * charge 0.5 over one 0.02 s step, toward a target 5 up and 1 ahead.
        var rb = player.GetComponent<Rigidbody>();
        Assert.Equal(1f, rb.velocity.z, 3);
        Assert.InRange(rb.velocity.y, 4.5f, 5f);

        // The EndJump parameter is absent 29 frames after release and present by frame 33.
        Frames(26);
        Assert.False(animator.parameters.ContainsKey("EndJump"));
        Frames(4);
        Assert.Equal(true, animator.parameters["EndJump"]);
        Assert.False(player.ps.isPlaying);
        // The particle effect starts within 12 more frames and plays the store clip.
        Frames(12);
        Assert.True(player.ps.isPlaying);
        Assert.Equal("store", player.ps.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void ChargeStopsOncePastThree()
    {
        Start();
        Input.SetMouseButton(true);
        Frames(240);
        // Held for 240 frames, the charge would reach 4 at 1/60 a frame. Charging stops once the
        // value passes 3, so it can overshoot by at most one step of 1/60.
        Assert.InRange(player.slider.value, 3f, 3f + 1f / 60 + 1e-4f);
    }

    [Fact]
    public void ReachingTheTargetSpawnsTheNextAndNoDeathFollows()
    {
        Start();
        GameObject first = player.targetEntity;
        // A strong jump reaches the top before the landing at 0.5 s.
        Jump(120);
        Land(first);
        Vector3 contact = topPoint.transform.position;
        // This bounds the time taken by the jump and the climb in Land.
        Assert.True(Time.time < 2.5f);

        GameObject next = player.targetEntity;
        Assert.Equal("TargetEntity(Clone)", next.name);
        // These ranges describe the placement of the next target under seed 1.
        Assert.InRange(next.transform.position.y - first.transform.position.y, 4, 8);
        Assert.InRange(next.transform.localScale.x, 2, 4);
        Assert.InRange(next.transform.position.z, -3, 2);
        // The spawned effect sits at x 0, at the contact point's height and depth.
        Near(new Vector3(0, contact.y, contact.z), Find("resPf(Clone)").transform.position);
        // The body is kinematic right after landing and is released within seven frames.
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Frames(7);
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);

        // The die check at 0.8 s after release finds the new target.
        Frames(60);
        Assert.Null(Find("DiePanel"));
        Assert.True(first != null);
        // Alpha strictly between 0 and 1 shows the old target is fading, not yet gone.
        Assert.InRange(first.GetComponent<Renderer>().material.color.a, 0.01f, 0.99f);
        Frames(30);
        // Unity's == reports a destroyed object as null, so this shows the faded target was
        // destroyed.
        Assert.True(first == null);
    }

    [Fact]
    public void LandingScoresByDistanceFromTheCentre()
    {
        // Target at (0, 5, 1), scale 3: squared distance up to 1.05 is perfect, up to 3 good.
        foreach (var (dz, text, score) in new[] { (1f, "完美！+20", "20"), (1.7f, "很棒！+10", "10"), (1.8f, "", "0") })
        {
            Start();
            GameObject target = player.targetEntity;
            // The player sits dz beyond the target's centre along z, so the squared distance is dz
            // squared. For 1 it is 1, within 1.05 (perfect). For 1.7 it is 2.89, within 3 (good).
            // For 1.8 it is 3.24, so the text is empty and the score is 0.
            player.transform.position = new Vector3(0, 5, 1 + dz);
            target.SendMessage("OnTriggerEnter", topPoint);
            var reward = target.GetComponent<TargetEntity>().rewardText;
            // The reward object is shown even when its text is empty.
            Assert.True(reward.activeSelf);
            Assert.Equal(text, reward.GetComponent<TextMesh>().text);
            // The score text only changes a frame after the trigger.
            Frames(1);
            Assert.Equal(score, player.storeRewardText.text);
            if (score == "10")
                Assert.Equal(229 / 255f, reward.GetComponent<TextMesh>().color.g, 3);
            if (score == "20")
            {
                // Twelve frames after the trigger the perfect reward is at scale 0.2 and half
                // alpha, and 48 frames later both are 0.
                Frames(11);
                Assert.Equal(0.2f, reward.transform.localScale.x, 2);
                Assert.Equal(0.5f, reward.GetComponent<Renderer>().material.color.a, 2);
                Frames(48);
                Assert.Equal(0f, reward.transform.localScale.x, 2);
                Assert.Equal(0f, reward.GetComponent<Renderer>().material.color.a, 2);
            }
        }
    }

    [Fact]
    public void MissShowsTheDiePanelAndRebirthReloads()
    {
        Start();
        Jump(30);
        Frames(47);
        // GameObject.Find skips inactive objects, so null here means no die panel is active. The
        // panel appears between 48 and 50 frames after release.
        Assert.Null(Find("DiePanel"));
        Frames(2);
        Assert.NotNull(Find("DiePanel"));
        Input.SetMouseButton(true);
        Frames(5);
        // While the die panel is shown, holding the button does not charge.
        Assert.False(player.slider.gameObject.activeSelf);

        Input.SetMouseButton(false);
        player.BeReborn();
        Assert.Null(Find("DiePanel"));
        Frames(1);
        // The old player is destroyed one frame after BeReborn, and the new one starts at the
        // origin with its target back at (0, 5, 1).
        Assert.True(player == null);
        Near(Vector3.zero, PlayerTest.Instance.transform.position);
        Near(new Vector3(0, 5, 1), PlayerTest.Instance.targetEntity.transform.position);
    }

    [Fact]
    public void HeightTextShowsTheHeight()
    {
        Start();
        Jump(60);
        Frames(20);
        Assert.InRange(player.transform.position.y, 1, 5);
        // The height text is the player's y with one decimal.
        Assert.Equal(player.transform.position.y.ToString("F1"), player.hightText.text);
    }

    [Fact]
    public void DialogueAtTheSetHeightStopsInputUntilItsLastLine()
    {
        Start();
        Jump(120);
        Land(player.targetEntity);
        Frames(120);
        // The first landing is below diaHight, so no dialogue opens.
        Assert.Null(Find("DialoguePanel"));
        Jump(150);
        Land(player.targetEntity);
        Assert.NotNull(Find("DialoguePanel"));
        Assert.True(player.transform.position.y >= player.diaHight);
        Assert.False(player.canCol);
        var dialogue = DialogueSystem.Instance;
        var talk = Find("DialogueSystem").GetComponent<AudioSource>();
        Assert.Equal("向导", dialogue.nameText.text);
        Assert.Equal(player.strs[0], dialogue.dialogueText.text);
        Assert.Equal("talk1", talk.clip.name);

        Jump(1);
        Assert.False(player.slider.gameObject.activeSelf);
        // Each click shows the next line and its talk clip without starting a charge.
        Assert.Equal(player.strs[1], dialogue.dialogueText.text);
        Assert.Equal("talk2", talk.clip.name);
        Jump(1);
        Assert.Null(Find("DialoguePanel"));
        // After the last line the dialogue panel closes and the slider is no longer active. A
        // later hold charges again.
        Assert.Null(Find("Slider"));

        Input.SetMouseButton(true);
        Frames(10);
        Assert.True(player.slider.gameObject.activeSelf);
        Assert.True(player.slider.value > 0);
    }

    [Fact]
    public void CameraFollowKeepsItsStartOffset()
    {
        Start();
        var follow = CameraFollow.Instance;
        Assert.Same(Find("MainCamera").GetComponent<CameraFollow>(), follow);
        // The offset is taken at start, and the camera is expected to keep it wherever the player
        // goes.
        Vector3 offset = follow.transform.position - player.transform.position;

        player.transform.position = new Vector3(3, 0, 0);
        Frames(1);
        // With lerp on, one frame moves the camera only part of the 3 units, and 300 frames bring
        // it to the target.
        Assert.InRange(follow.transform.position.x, 0.1f, 0.5f);
        Frames(300);
        Near(new Vector3(3, 0, 0) + offset, follow.transform.position);

        follow.isLerp = false;
        player.transform.position = new Vector3(-4, 0, 0);
        // With lerp off, the camera reaches the new place within two frames.
        Frames(2);
        Near(new Vector3(-4, 0, 0) + offset, follow.transform.position);
    }
}
