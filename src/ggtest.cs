/*
 * Shows the gyroscope's gravity vector and its unbiased rotation rate every frame in six UI Text
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ggtest : MonoBehaviour
{
    public Text tx;
    public Text ty;
    public Text tz;

    public Text ttx;
    public Text tty;
    public Text ttz;

    void Start()
    {
        // The gyroscope is enabled once here, before any Update reads it.
        Input.gyro.enabled = true;
    }


    void Update()
    {
        float x = Input.gyro.gravity.x;
        float y = Input.gyro.gravity.y;
        float z = Input.gyro.gravity.z;

        // Concatenating with an empty string turns each float into text.
        tx.text = "" + x;
        ty.text = "" + y;
        tz.text = "" + z;


        Vector3 r = Input.gyro.rotationRateUnbiased;
        x = r.x;
        y = r.y;
        z = r.z;

        ttx.text = "" + x;
        tty.text = "" + y;
        ttz.text = "" + z;
    }
}
