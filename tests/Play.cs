/*
 * Helpers for stepping frames, finding objects and comparing positions, which the tests import
 * statically. The assembly attribute runs tests one at a time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays a loaded scene: frames, objects, positions.
static class Play
{
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Engine.Frame();
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>
    /// This passes when the distance between the vectors is at most the tolerance.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
}
