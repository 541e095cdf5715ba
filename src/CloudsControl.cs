/*
 * Slides this object each frame along its local x and z axes at the inspector speeds per second.
 */
using UnityEngine;

public class CloudsControl : MonoBehaviour
{
    [Range(-10, 10)]
    public float cloudsMoveSpeed_x;
    [Range(-10, 10)]
    public float cloudsMoveSpeed_z;
    void Update()
    {
        gameObject.transform.Translate(cloudsMoveSpeed_x * Time.deltaTime, 0, cloudsMoveSpeed_z * Time.deltaTime);

    }
}
