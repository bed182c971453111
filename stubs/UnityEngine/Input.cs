// Stand-in for the Unity engine (the host, not rebuilt): Input, the phone's gyroscope and Time.
// The attitude is whatever tilt the player sets; gravity, acceleration and rotation rate follow.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab,
        A,
        D,
        S,
        W
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        // The phone at rest: the accelerometer reads gravity, in g, on the device's axes.
        public static Vector3 acceleration
        {
            get { return Quaternion.Inverse(gyro.device) * new Vector3(0, -1, 0); }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void SetKey(KeyCode key, bool on)
        {
            if (on && held.Add(key))
            {
                down.Add(key);
            }
            else if (!on)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
            {
                touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Stationary };
            }
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            touches.Clear();
            gyro = new Gyroscope();
        }
    }

    public class Gyroscope
    {
        internal Quaternion device = Quaternion.identity;
        Quaternion last = Quaternion.identity;
        Vector3 rate;

        // Off until a script turns it on; then gravity and rotation rate read live.
        public bool enabled { get; set; }

        public Quaternion attitude
        {
            get { return enabled ? device : Quaternion.identity; }
        }

        public Vector3 gravity
        {
            get { return enabled ? Input.acceleration : Vector3.zero; }
        }

        // Radians per second about the device's axes, from the change of attitude in the last frame.
        public Vector3 rotationRateUnbiased
        {
            get { return enabled ? rate : Vector3.zero; }
        }

        internal void Step(float dt)
        {
            var d = Quaternion.Inverse(last) * device;
            last = device;
            float sign = d.w < 0 ? -1f : 1f;
            float angle = 2 * MathF.Acos(Math.Clamp(d.w * sign, -1f, 1f));
            float s = MathF.Sqrt(Math.Max(0f, 1 - d.w * d.w));
            rate = s < 1e-6f ? Vector3.zero : new Vector3(d.x, d.y, d.z) * (sign * angle / s / dt);
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Host.FrameTime; }
        }

        public static float time
        {
            get { return Host.frame * Host.FrameTime; }
        }
    }
}
