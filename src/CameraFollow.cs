/*
 * Keeps the camera at its starting offset from a target, captured in Start, by easing toward
 * target plus offset each physics step or jumping there when isLerp is off. Instance lazily finds
 * the object named MainCamera and caches its CameraFollow, returning null if no such object
 * exists.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    //平滑因数
    public float smoothing = 5f;
    public bool isLerp=true;    
    public GameObject Cylider;

    public Transform target;
    static CameraFollow _instance = null;
    private Vector3 offset;     //初始偏移值

    public static CameraFollow Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find("MainCamera");
                if (go == null)
                {
                    return null;
                }
                _instance = go.GetComponent<CameraFollow>();

            }
            return _instance;
        }

    }

    // Use this for initialization
    void Start()
    {
        offset = transform.position - target.position;
    }

    void FixedUpdate()
    {
        //实现跟随目标位置运动
        Vector3 targetCampPos = target.position + offset;
        if (isLerp)
        {
            transform.position = Vector3.Lerp(transform.position, targetCampPos, smoothing * Time.deltaTime);

        }
        else
        {
            transform.position = targetCampPos;
        }

    }
}
