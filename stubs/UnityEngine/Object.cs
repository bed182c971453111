// Stand-in for the Unity engine (the host, not rebuilt): Object, GameObject, Component and
// MonoBehaviour, with only the members that the scripts, the replacements and player/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Host.objects.Where(g => g.activeInHierarchy))
            {
                var found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // One scene a run: nothing is unloaded, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // As in Unity, an object destroyed with its scene equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// In Unity, Equals goes through the same null test as ==, so a destroyed object's
        /// Equals(null) is true; this stub compares references only and gives false.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// enabled scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Only a whole name matches here; Unity also takes a path with '/' to reach a child, which
        /// this stub compares as a plain name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Unity calls a new MonoBehaviour's Awake inside AddComponent; this stub only builds and
        /// attaches the component and sends it no message.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            // Runs at once up to its first yield, as Unity does.
            coroutine.Step();
            if (!coroutine.done)
            {
                Host.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Host.Send(this, methodName));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.coroutines.Remove(routine);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Host.Send(this, methodName);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int wakeFrame;
        float wakeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due
        {
            get { return Host.frame >= wakeFrame && Time.time >= wakeTime - 0.0001f; }
        }

        internal void Step()
        {
            done = !routine.MoveNext();
            // null waits one frame; WaitForSeconds waits its time, and at least one frame.
            wakeFrame = Host.frame + 1;
            wakeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
