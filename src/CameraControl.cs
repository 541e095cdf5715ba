/*
 * Moves this object each frame along its own local axes at the three inspector speeds, in units
 * per second.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    [Range(-10, 10)]
    public float cameraMoveSpeed_x;
    [Range(-10, 10)]
    public float cameraMoveSpeed_y;
    [Range(-10, 10)]
    public float cameraMoveSpeed_z;
   
    void Update()
    {
        gameObject.transform.Translate(cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime, cameraMoveSpeed_z * Time.deltaTime);
    }
}
