using UnityEngine;

public class Attach: MonoBehaviour
{
    public Transform ropeEnd;
    public Transform bear;
    public Vector3 offset;

	// Update is called once per frame
	void LateUpdate () {
        // Runs in LateUpdate so the bear uses the rope end's final position for this frame.
        bear.position = ropeEnd.position + offset;
	}
}
