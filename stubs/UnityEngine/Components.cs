// Stand-in for the Unity engine (the host, not rebuilt): the components the scripts use, plus
// Debug, Resources and two inspector attributes. Sound and animation are kept as state to print.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        // Assets ship under Resources/ beside the program; none there gives null, as in Unity.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir, file + ".*").Any())
            {
                return null;
            }
            var asset = Activator.CreateInstance<T>();
            asset.name = file;
            return asset;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public string state { get; private set; } = "stopped";

        public int oneShots { get; private set; }

        public void Play()
        {
            state = "playing";
        }

        public void Pause()
        {
            state = "paused";
        }

        public void Stop()
        {
            state = "stopped";
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            oneShots++;
        }
    }

    public class Animator : Component
    {
        public string state { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }
    }

    // A trigger sphere around its object's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public class Camera : Component
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
