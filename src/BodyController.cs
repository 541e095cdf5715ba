/*
 * Drives a character from input each frame: Jump and keys 1 and 2 set Animator parameters, Q and E
 * turn windObj, and the movement axes turn and move the character. Action drops back to 0 once
 * layer 0 is in a state tagged spActions, so each key press requests one action. Moving shifts
 * windObj by the same step, keeping its offset from the character.
 */
using UnityEngine;

public class BodyController : MonoBehaviour
{

    private Animator animator;
    Vector3 velocity;
    public Transform windObj;
    public float MoveSpeed = 5;
    private Rigidbody rig;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        rig = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

        if (animator == null)
            return;
        
        if (Input.GetButton("Jump"))
        {
            animator.SetBool("Jump", true);
        }
        else
        {
            animator.SetBool("Jump", false);
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            animator.SetInteger("Action", 1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            animator.SetInteger("Action", 2);
        }

        if (Input.GetKey(KeyCode.Q))
        {
            windObj.Rotate(Vector3.up, 1f);
        }
        if (Input.GetKey(KeyCode.E))
        {
            windObj.Rotate(Vector3.up, -1f);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("spActions"))
            animator.SetInteger("Action", 0);

        float mX = Input.GetAxis("Horizontal");
        float mY = Input.GetAxis("Vertical");

        // Input length is capped at 1, so diagonal input (1, 1) gives speed 1, not about 1.41.
        float speed = Mathf.Sqrt(mX * mX + mY * mY);
        if (speed > 1)
            speed = 1;
        animator.SetFloat("Speed", speed);
        if (speed > 0.1f)
        {
            rig.useGravity = true;
            velocity = new Vector3(0, 0, speed);
            // Heading from the axes: (1, 1) gives 45 degrees; the arctangent only covers the front
            // half, so for mY < 0 it turns 180 back, e.g. (1, -1) gives -45 - 180 = -225.
            float tangle = Mathf.Atan(mX / mY);
            tangle *= Mathf.Rad2Deg;
            if (mY < 0)
            {
                tangle -= 180;
            }
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, tangle, 0)), Time.deltaTime * 10);
            velocity = transform.TransformDirection(velocity);
            velocity *= MoveSpeed * Time.deltaTime;
            transform.position += velocity;
            windObj.position += velocity;
        }
    }

    public void ButtonDown()
    {
        Application.LoadLevel(0);
    }
}
