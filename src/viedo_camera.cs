/*
 * Turns the camera around y and z from the device orientation reported by MSP_Input, scaled to one
 * fifth and offset by oy, while keeping the current x angle. Heading is zeroed 0.1 seconds after
 * start and again whenever SetHeading is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class viedo_camera : MonoBehaviour
{
    public Transform gtrans;

    private float gx;
    private float gy;
    private float gz;

    void Start()
    {

        StartCoroutine("ResetRot");
    }

    void Update()
    {
        UpdateGyro();
        // Example: a device yaw of 10 degrees gives 10 * 0.2 + 164.047 = 166.047.
        float ny = gy * 0.2f + oy;
        float nz = gz * 0.2f;
        transform.localEulerAngles = new Vector3(transform.eulerAngles.x, ny, nz);

    }

    void UpdateGyro()
    {
        gtrans.rotation = MSP_Input.OrientationSensors.GetRotation();

        gx = gtrans.rotation.eulerAngles.x;
        gy = gtrans.rotation.eulerAngles.y;
        gz = gtrans.rotation.eulerAngles.z;
        // Maps 0..360 to -180..180 so small tilts either side of zero scale evenly; for example,
        // 350 becomes -10.
        gx = gx > 180 ? gx - 360 : gx;
        gy = gy > 180 ? gy - 360 : gy;
        gz = gz > 180 ? gz - 360 : gz;

    }
    IEnumerator ResetRot()
    {
        yield return new WaitForSeconds(0.1f);
        MSP_Input.OrientationSensors.SetHeading(0);
    }

    public void SetHeading()
    {
        MSP_Input.OrientationSensors.SetHeading(0);
    }

    float oy = 164.047f;

}
