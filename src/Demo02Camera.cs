/*
 * Keeps the camera behind and above a followed transform, easing toward that point each late frame
 * and aiming at the target raised by followHeight.
 */
using UnityEngine;
using UnityEngine.UI;

public class Demo02Camera : MonoBehaviour {

    public Transform follow;
    public float followHeight = 1.3f;
    public float distanceAway = 5.0f;
    public float distanceUp = 2.0f;
    public float smooth = 1.0f;
    public bool Inverse = false;
    private float rotateSpeed = 2.0f;
    private Vector3 targetPosition;
    private Vector3 followPosition;
    private Vector3 forward;
    public Vector3 cameraRot;
    private Vector3 cameraPitch;
    Quaternion rotSpeed;

    private float[] distanseArray = new float[] { 0.8f, 0.6f, 0.4f, 0.2f };
    //-----------------------------------------------------------------
    void Start()
    {
        cameraPitch = Vector3.zero;
        cameraRot = Vector3.zero;
        forward = Vector3.forward;
        followPosition = Vector3.zero;

        // Caps the application frame rate at 10 frames per second.
        Application.targetFrameRate = 10;
    }
    //-----------------------------------------------------------------
    
    void LateUpdate()
    {

        followPosition.y = followHeight;
        // The goal sits distanceUp above follow and distanceAway along world forward, behind it
        // unless Inverse is set; with the defaults that is 2 up and 5 toward -z.
        targetPosition = follow.position + Vector3.up * distanceUp + (Inverse?1:-1) * forward * distanceAway;
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * smooth);
        transform.LookAt(follow.position + followPosition);
    }
}
