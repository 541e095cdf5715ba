/*
 * Drags a bear collider across a plane with the mouse, then lets it coast with the drag velocity.
 * Update raycasts the bear while the left button is held and turns this object's Rigidbody gravity
 * off; release turns it back on. FixedUpdate treats that gravity flag as the mode: while off it
 * moves the bear to the plane hit and stores the per-step displacement in v, while on it keeps
 * adding v until a collision zeroes it.
 */
using UnityEngine;

public class BearControl : MonoBehaviour
{
    public CapsuleCollider bearCollider;
    public Collider planeCollider;
    public Collider terrianCollider;
    Vector3 prevPos;	//position of last frame
    private float g = -5;
    private Vector3 v = Vector3.zero;
    private bool cached = false;

    // Use this for initialization
    void Start()
    {
        prevPos = bearCollider.transform.position;
    }

    void FixedUpdate()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (this.GetComponent<Rigidbody>().useGravity)
        {
            bearCollider.transform.position += v;
        }
        else
        {
            v = Vector3.zero;
            RaycastHit rayHit;
            if (planeCollider.Raycast(ray, out rayHit, 100))
            {
                Vector3 pos = rayHit.point;
                // Clamps height to at least -0.04, so a plane hit at y = -0.2 places the bear at
                // -0.04.
                pos.y = pos.y < -0.04f ? -0.04f : pos.y;
                bearCollider.transform.position = pos;

                v = bearCollider.transform.position - prevPos;

            }
        }
        prevPos = bearCollider.transform.position;
    }

    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Rigidbody rig = this.GetComponent<Rigidbody>();
        RaycastHit rayHit;
        if (Input.GetMouseButton(0))
        {
            if (bearCollider.Raycast(ray, out rayHit, 100))
            {
                cached = true;
                rig.useGravity = false;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            cached = false;
            rig.useGravity = true;


        }
    }
    public void ButtonDown()
    {
        Application.LoadLevel(0);
    }

    public void OnCollisionEnter(Collision other)
    {
        v = Vector3.zero;
    }

    public void OnCollisionStay(Collision other)
    {
        v = Vector3.zero;
    }
}
