// Replacement for the MSP_Input plug-in (Asset Store, not served by any registry), written from its
// callers: the phone's orientation from the gyroscope or, when that is off, the accelerometer.
using System;
using UnityEngine;

namespace MSP_Input
{
    public static class OrientationSensors
    {
        static Sensors sensors;

        // Made on first use, on a hidden object, so it updates once a frame.
        static Sensors State
        {
            get
            {
                if (sensors == null)
                {
                    sensors = new GameObject("MSP_Input").AddComponent<Sensors>();
                }
                return sensors;
            }
        }

        public static Quaternion GetRotation()
        {
            return State.rotation;
        }

        public static void SetSmoothingTime(float seconds)
        {
            State.smoothingTime = seconds;
        }

        public static void SetHeading(float degrees)
        {
            State.SetHeading(degrees);
        }

        public static float GetCompassHeading360()
        {
            return State.rotation.eulerAngles.y;
        }

        public static void GyroscopeEnabled(bool enabled)
        {
            State.useGyroscope = enabled;
        }

        public static bool IsGyroscopeEnabled()
        {
            return State.useGyroscope;
        }
    }

    class Sensors : MonoBehaviour
    {
        internal float smoothingTime = 0.1f;
        internal bool useGyroscope = true;
        internal Quaternion rotation;
        float headingOffset;
        float lastHeading;

        Sensors()
        {
            Input.gyro.enabled = true;
            rotation = Target();
        }

        void Update()
        {
            float t = smoothingTime <= 0 ? 1f : 1f - MathF.Exp(-Time.deltaTime / smoothingTime);
            rotation = Quaternion.Slerp(rotation, Target(), t);
        }

        // The current heading reads degrees from now on.
        internal void SetHeading(float degrees)
        {
            float turn = degrees - Target().eulerAngles.y;
            headingOffset += turn;
            rotation = Quaternion.AngleAxis(turn, Vector3.up) * rotation;
        }

        Quaternion Target()
        {
            return Quaternion.AngleAxis(headingOffset, Vector3.up) * Device();
        }

        Quaternion Device()
        {
            if (useGyroscope)
            {
                var attitude = Input.gyro.attitude;
                lastHeading = attitude.eulerAngles.y;
                return attitude;
            }
            // Pitch and roll from the direction of gravity; the heading stays where it was.
            var g = Input.acceleration;
            float pitch = MathF.Asin(Math.Clamp(g.z, -1f, 1f)) * 180f / MathF.PI;
            float roll = MathF.Atan2(-g.x, -g.y) * 180f / MathF.PI;
            return Quaternion.Euler(pitch, lastHeading, roll);
        }
    }
}
