/*
 * Shows the compass heading, 0 to 360, in the attached Text, refreshing at most once every
 * updateTime seconds, with one decimal place.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSP_CompassHeadingText : MonoBehaviour
{
	[SerializeField] private float updateTime = 0.25f;

	private Text text;

	private float lastUpdateTime;

	void Awake()
	{
		text = gameObject.GetComponent<Text>();
	}

	void Update ()
	{
		if (Time.time > lastUpdateTime + updateTime) 
		{
			lastUpdateTime = Time.time;
			text.text = MSP_Input.OrientationSensors.GetCompassHeading360().ToString("#.0");
		}
	}
}
