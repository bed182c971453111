// Replacement for the Fingers gesture plug-in (Asset Store, not served by any registry), written
// from its callers: a one-finger rotate gesture fed from Input's touches once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState
    {
        Possible,
        Executing,
        Ended
    }

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; }

        public event Action<GestureRecognizer> StateUpdated;

        // The object the gesture belongs to: no gesture while it is hidden.
        public GameObject PlatformSpecificView { get; set; }

        internal virtual void ProcessTouch(Touch touch)
        {
        }

        protected void SetState(GestureRecognizerState state)
        {
            State = state;
            StateUpdated?.Invoke(this);
        }
    }

    public class OneTouchRotateGestureRecognizer : GestureRecognizer
    {
        float lastAngle;
        bool tracking;

        // Signed degrees (counter-clockwise positive) the finger turned around the view since the
        // last update.
        public float RotationDegreesDelta { get; private set; }

        internal override void ProcessTouch(Touch touch)
        {
            var centre = PlatformSpecificView.transform.position;
            float angle = MathF.Atan2(touch.position.y - centre.y, touch.position.x - centre.x) * 180f / MathF.PI;
            if (touch.phase == TouchPhase.Began)
            {
                tracking = PlatformSpecificView.activeInHierarchy;
            }
            else if (tracking && touch.phase == TouchPhase.Moved)
            {
                RotationDegreesDelta = (angle - lastAngle + 540f) % 360f - 180f;
                SetState(GestureRecognizerState.Executing);
            }
            else if (tracking && touch.phase == TouchPhase.Ended)
            {
                tracking = false;
                RotationDegreesDelta = 0;
                SetState(GestureRecognizerState.Ended);
            }
            lastAngle = angle;
        }
    }

    public class FingersScript : MonoBehaviour
    {
        static FingersScript instance;
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

        public static FingersScript Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("FingersScript").AddComponent<FingersScript>();
                }
                return instance;
            }
        }

        public void AddGesture(GestureRecognizer gesture)
        {
            gestures.Add(gesture);
        }

        void Update()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                gestures.ForEach(g => g.ProcessTouch(Input.GetTouch(i)));
            }
        }
    }
}
