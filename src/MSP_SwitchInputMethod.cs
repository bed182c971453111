/*
 * Flips whether OrientationSensors uses the gyroscope each time inputKey, Tab by default, is
 * pressed down.
 */
using UnityEngine;

public class MSP_SwitchInputMethod : MonoBehaviour
{
	[SerializeField] private KeyCode inputKey = KeyCode.Tab;

	void Update() 
	{
		if (Input.GetKeyDown(inputKey)) 
		{
			Debug.Log("==== Switching Orientation Input Method ====");
			MSP_Input.OrientationSensors.GyroscopeEnabled(!MSP_Input.OrientationSensors.IsGyroscopeEnabled());
		}
	}
}
