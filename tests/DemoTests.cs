/*
 * Runs the example scenes under the stub host and checks what their scripts do. Each test loads a
 * scene with Scenes.Load, sets Input through its host setters, advances time with Frames, and
 * compares positions, angles and animator parameters with expected values, mostly through Near.
 * Input compares each frame with the one before it, so a press or release set by a setter shows as
 * Down or Up in the next frame that runs, which is why every setter is followed by Frames. The
 * last test checks the IsSameOrSubclassOf extension on plain types without loading a scene.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;
using static Play;

// The demos: bear, rope, body and scenery, in the example's scenes.
public class DemoTests
{
    // Where the mouse's ray meets the plane.
    static Vector3 OnPlane(float x, float y)
    {
        // The Raycast result is not checked: Raycast sets hit to a default RaycastHit before
        // marching, so on a miss the point returned is (0, 0, 0).
        Find("Plane").GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y, 0)), out RaycastHit hit, 100);
        return hit.point;
    }

    [Fact]
    public void BearIsDraggedOverThePlaneAndDriftsAfterRelease()
    {
        Scenes.Load("bear");
        Transform bear = Find("Bear").transform;
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.SetMouseButton(true);
        // The press at 400,300 is expected to put the bear at x 0 and z 0 on the plane.
        Frames(3);
        // The plane's top lies at -0.05; the bear is kept at -0.04.
        Near(new Vector3(0, -0.04f, 0), bear.position);
        Input.mousePosition = new Vector3(500, 300, 0);
        Frames(3);
        // Only x is taken from the plane point under the cursor; y stays at the kept height and z
        // at 0.
        Near(new Vector3(OnPlane(500, 300).x, -0.04f, 0), bear.position);

        // Moved on the release frame: its fixed step (frame 7 at 60 a second has none) drags the last step.
        Input.mousePosition = new Vector3(520, 300, 0);
        Frames(1);
        Input.SetMouseButton(false);
        Frames(1);
        Vector3 released = bear.position;
        Frames(6);
        // Six frames after release the bear has drifted more than 0.1 further in x.
        Assert.True(bear.position.x > released.x + 0.1f);
        // The stub physics never sends OnCollisionEnter, so the test sends it by hand; afterwards
        // the bear must stay where it is.
        bear.gameObject.SendMessage("OnCollisionEnter", new Collision(Find("Plane").GetComponent<Collider>()));
        Vector3 stopped = bear.position;
        Frames(6);
        Near(stopped, bear.position);

        Input.mousePosition = new Vector3(400, 300, 0);
        Frames(3);
        // Moving the mouse with the button up leaves the bear in place.
        Near(stopped, bear.position);
        bear.gameObject.SendMessage("ButtonDown");
        Frames(1);
        // Bear is looked up again by name and is expected back at the origin after ButtonDown.
        Near(Vector3.zero, Find("Bear").transform.position);
    }

    [Fact]
    public void RopeEndIsDraggedByTheMouseMovementAndTheBearHangsAtIt()
    {
        Scenes.Load("rope");
        Transform end = Find("RopeEnd").transform;
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.SetMouseButton(true);
        Frames(2);
        Near(new Vector3(0, 2, 0), end.position);
        Input.mousePosition = new Vector3(500, 250, 0);
        Frames(1);
        // The end follows the mouse's movement, not its position: start plus the plane point under
        // the new cursor minus the one under the press point.
        Near(new Vector3(0, 2, 0) + OnPlane(500, 250) - OnPlane(400, 300), end.position);
        // The bear hangs one unit below the rope's end.
        Near(end.position + new Vector3(0, -1, 0), Find("Bear").transform.position);

        Input.SetMouseButton(false);
        Frames(1);
        Vector3 left = end.position;
        Input.mousePosition = new Vector3(600, 300, 0);
        Frames(2);
        // Once released, mouse movement no longer moves the end.
        Near(left, end.position);
    }

    [Fact]
    public void BodyMovesTurnsActsAndTheCameraFollows()
    {
        Scenes.Load("hair");
        Frames(1);
        Transform body = Find("Body").transform, wind = Find("Wind").transform, camera = Find("MainCamera").transform;
        Animator animator = body.GetComponent<Animator>();
        Vector3 windStart = wind.position;
        Input.SetAxis("Vertical", 1);
        Frames(10);
        // Ten frames at 10 a second, MoveSpeed 5.
        Near(new Vector3(0, 0, 5), body.position);
        Near(windStart + new Vector3(0, 0, 5), wind.position);
        Input.SetAxis("Vertical", 0);

        Input.SetKey(KeyCode.Space, true);
        Input.SetKey(KeyCode.Alpha2, true);
        Frames(1);
        // Space and Alpha2 pressed in the same frame set Jump to true and Action to 2.
        Assert.Equal(true, animator.parameters["Jump"]);
        Assert.Equal(2, animator.parameters["Action"]);
        Input.SetKey(KeyCode.Space, false);
        animator.SetState("Kick", "spActions");
        Frames(1);
        // Alpha2 stays held, but GetKeyDown reports it only on its first frame; with the animator
        // now in a state tagged spActions, both parameters are expected cleared.
        Assert.Equal(false, animator.parameters["Jump"]);
        Assert.Equal(0, animator.parameters["Action"]);

        Quaternion turned = wind.rotation;
        Input.SetKey(KeyCode.Q, true);
        Frames(3);
        // Assert.Equal with precision 2 rounds both values to two decimal places, so the turn over
        // three frames must come to 3.00 degrees.
        Assert.Equal(3, Vector3.Angle(turned * Vector3.forward, wind.forward), 2);

        // Behind at distanceAway, distanceUp above, looking at followHeight above the body.
        Frames(100);
        Near(body.position + new Vector3(0, 2, -5), camera.position, 0.01f);
        // The camera must look within 0.1 degree of the point 1.3 above the body.
        Assert.True(Vector3.Angle(camera.forward, body.position + new Vector3(0, 1.3f, 0) - camera.position) < 0.1f);

        body.gameObject.SendMessage("ButtonDown");
        Frames(1);
        // ButtonDown is expected to put the body back at the origin.
        Near(Vector3.zero, Find("Body").transform.position);
    }

    [Fact]
    public void BodySpeedIsCappedAtOne()
    {
        Scenes.Load("hair");
        Frames(1);
        Transform body = Find("Body").transform;
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        // One frame runs before from is read, so the measured step is a frame of steady movement.
        Frames(1);
        Vector3 from = body.position;
        Frames(1);
        Assert.Equal(1f, body.GetComponent<Animator>().parameters["Speed"]);
        // Diagonal input has length about 1.41, yet Speed is expected to be exactly 1, and one
        // frame moves 0.5: MoveSpeed 5 over a tenth of a second.
        Assert.Equal(0.5f, (body.position - from).magnitude, 3);
    }

    [Fact]
    public void SceneryMovesTurnsAndFlickers()
    {
        Scenes.Load("hair");
        Frames(1);
        Transform rig = Find("CameraRig").transform, sun = Find("Sun").transform, clouds = Find("Clouds").transform;
        Vector3 rigFrom = rig.position, cloudsFrom = clouds.position;
        Quaternion sunFrom = sun.rotation;
        Light fire = Find("FireLight").GetComponent<Light>();
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 10; i++)
        {
            Frames(1);
            // Every frame's intensity lies in 1.5..2.5, and over the ten frames more than five
            // different values must appear.
            Assert.InRange(fire.intensity, 1.5f, 2.5f);
            seen.Add(fire.intensity);
        }
        // One second: CameraRig at 1 in x, Sun 5 degrees about y, Clouds 2 in x and -1 in z.
        Near(rigFrom + new Vector3(1, 0, 0), rig.position);
        Assert.Equal(5, Vector3.Angle(sunFrom * Vector3.forward, sun.forward), 2);
        Near(cloudsFrom + new Vector3(2, 0, -1), clouds.position);
        Assert.True(seen.Count > 5);
    }

    [Fact]
    public void IsSameOrSubclassOfCountsTheTypeAndSubclassesOnly()
    {
        // A type counts as its own subclass, and a class counts under its base, but not the other
        // way round.
        Assert.True(typeof(Collider).IsSameOrSubclassOf(typeof(Collider)));
        Assert.True(typeof(SphereCollider).IsSameOrSubclassOf(typeof(Collider)));
        Assert.False(typeof(Collider).IsSameOrSubclassOf(typeof(SphereCollider)));
        // Interfaces do not count: string implements IComparable, yet the result is false.
        Assert.False(typeof(string).IsSameOrSubclassOf(typeof(System.IComparable)));
    }
}
