/*
 * Drags this object across a plane with the mouse. A held left button that hits ropeCollider
 * starts a drag; while dragging, each frame's plane hit is compared with the previous one and the
 * object moves by the difference, so it follows the cursor's motion rather than jumping to it. The
 * first hit of a drag only seeds pos, because prevPos is still zero then.
 */
using UnityEngine;

public class RopeController : MonoBehaviour
{
    public SphereCollider ropeCollider;
    public Collider planeCollider;
    Ray mouseRay;
    Vector3 pos = Vector3.zero;
    Vector3 prevPos = Vector3.zero;
    bool cached = false;
    // Use this for initialization
    void Start()
    {

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws a red editor line from the main camera to the last plane hit.
        Gizmos.DrawLine(Camera.main.transform.position, pos);
    }
	void Update () {

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        mouseRay = ray;
        Vector3 worldV = Vector3.zero;
        RaycastHit rayHit;
        if (Input.GetMouseButton(0))
        {
            if (ropeCollider.Raycast(ray, out rayHit, 100))
            {
                worldV = rayHit.point - this.transform.position;
                cached = true;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            cached = false;
            // Clearing both makes the next drag start with no stale delta.
            prevPos = Vector3.zero;
            pos = Vector3.zero;
        }
        if (cached)
        {
            if (planeCollider.Raycast(ray, out rayHit, 100))
            {
                
                prevPos = pos;
                pos = rayHit.point;
                if (prevPos != Vector3.zero)
                {
                    this.transform.position += pos-prevPos;
                }
            }
        }
    }
}
