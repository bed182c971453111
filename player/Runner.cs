using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MegaFiers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays typed commands on a scene, as the host would feed touch, tilt and keys, and prints
    /// what a player would see.
    /// </summary>
    public class Runner
    {
        const int TurnSteps = 10;
        readonly Dictionary<GameObject, string> printed = new Dictionary<GameObject, string>();
        readonly Dictionary<MegaFFD3x3x3, Vector3[]> lattices = new Dictionary<MegaFFD3x3x3, Vector3[]>();
        bool fingerOnXTouch;

        public Runner(string sceneName)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scene = Scenes.Build(sceneName);
            foreach (var ffd in Scene.Objects.Select(g => g.GetComponent<MegaFFD3x3x3>()).Where(f => f != null))
            {
                lattices[ffd] = Lattice(ffd);
            }
        }

        public Scene Scene { get; }

        public static readonly string Help = "commands: tilt X Y Z | hold KEY | let KEY | press NAME | release NAME | leave NAME | click NAME | drag DX DY | turn DEG | set FIELD VALUE | wait SECONDS | reg | init | ad | log init ID NAME RESULT ERROR | log request | log send CODE";

        public void Run(string line)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return;
            }
            try
            {
                Command(w);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("bad arguments: " + line);
            }
        }

        void Command(string[] w)
        {
            switch (w[0])
            {
                case "tilt":
                    Host.SetAttitude(Quaternion.Euler(F(w[1]), F(w[2]), F(w[3])));
                    break;
                case "hold":
                case "let":
                    Host.SetKey(Enum.Parse<KeyCode>(w[1], true), w[0] == "hold");
                    break;
                case "press":
                    Pointer<IPointerDownHandler>(w[1], (h, e) => h.OnPointerDown(e));
                    break;
                case "release":
                    Pointer<IPointerUpHandler>(w[1], (h, e) => h.OnPointerUp(e));
                    break;
                case "leave":
                    Pointer<IPointerExitHandler>(w[1], (h, e) => h.OnPointerExit(e));
                    break;
                case "click":
                    Pointer<Button>(w[1], (b, e) => b.onClick.Invoke());
                    break;
                case "drag":
                    Drag(F(w[1]), F(w[2]));
                    break;
                case "turn":
                    Turn(F(w[1]));
                    break;
                case "set":
                    Set(w[1], w[2]);
                    break;
                case "wait":
                    for (int i = (int)Math.Round(F(w[1]) / Host.FrameTime); i > 0; i--)
                    {
                        Host.Frame();
                    }
                    Print();
                    break;
                case "reg":
                    XSdk.instance.Reg<XSdkPlatformStandIn>();
                    break;
                case "init":
                    XSdk.instance.Init(() => Console.WriteLine("init called back"));
                    break;
                case "ad":
                    XSdk.instance.GuangGao(() => Console.WriteLine("ad called back: rewarded"), () => Console.WriteLine("ad called back: failed"));
                    break;
                case "log" when w[1] == "init":
                    XSdkHelper.Log_init(int.Parse(w[2]), w[3], int.Parse(w[4]), w[5]);
                    break;
                case "log" when w[1] == "request":
                    XSdkHelper.Log_request();
                    break;
                case "log" when w[1] == "send":
                    XSdkHelper.Log_send(w[2]);
                    break;
                default:
                    Console.WriteLine("unknown command: " + string.Join(" ", w) + " (" + Help + ")");
                    break;
            }
        }

        // A pointer event on a shown UI object, at its place on the screen.
        void Pointer<T>(string name, Action<T, PointerEventData> send)
        {
            var go = Scene.Find(name);
            var target = go == null ? default : go.GetComponent<T>();
            if (target == null)
            {
                Console.WriteLine("no " + name + " here that takes this");
            }
            else if (!go.activeInHierarchy)
            {
                Console.WriteLine(name + " is hidden: it takes no press");
            }
            else
            {
                var p = go.transform.position;
                send(target, new PointerEventData { position = new Vector2(p.x, p.y) });
            }
        }

        // A finger on XTouch, dx dy pixels from where it went down; 0 0 lifts it.
        void Drag(float dx, float dy)
        {
            Pointer<XTouchMove>("XTouch", (area, e) =>
            {
                if (dx == 0 && dy == 0)
                {
                    area.OnPointerUp(e);
                    fingerOnXTouch = false;
                    return;
                }
                if (!fingerOnXTouch)
                {
                    area.OnPointerDown(e);
                    fingerOnXTouch = true;
                }
                e.position += new Vector2(dx, dy);
                area.OnDrag(e);
            });
        }

        // One finger circles RotateIcon by the given degrees, a step a frame, then lifts.
        void Turn(float degrees)
        {
            var icon = Scene.Find("RotateIcon");
            if (icon == null)
            {
                Console.WriteLine("no RotateIcon here");
                return;
            }
            var c = icon.transform.position;
            for (int i = 0; i <= TurnSteps + 1; i++)
            {
                float a = Math.Min(i, TurnSteps) * degrees / TurnSteps * MathF.PI / 180f;
                var phase = i == 0 ? TouchPhase.Began : i > TurnSteps ? TouchPhase.Ended : TouchPhase.Moved;
                Host.SetTouch(new Vector2(c.x + 100 * MathF.Cos(a), c.y + 100 * MathF.Sin(a)), phase);
                Host.Frame();
            }
            Print();
        }

        // A public bool or float field of the scene's script, as the inspector sets it.
        void Set(string name, string value)
        {
            var field = Scene.Main.GetType().GetField(name);
            if (field == null || (field.FieldType != typeof(bool) && field.FieldType != typeof(float)))
            {
                Console.WriteLine("no bool or float field " + name + " on " + Scene.Main.GetType().Name);
                return;
            }
            field.SetValue(Scene.Main, field.FieldType == typeof(bool) ? bool.Parse(value) : F(value));
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        // The time, then each object whose visible state changed since the last print.
        void Print()
        {
            Console.WriteLine("t=" + Time.time.ToString("0.00"));
            foreach (var go in Scene.Objects)
            {
                string state = Describe(go);
                if (!printed.TryGetValue(go, out var last) || last != state)
                {
                    printed[go] = state;
                    Console.WriteLine("  " + go.name + ": " + state);
                }
            }
        }

        string Describe(GameObject go)
        {
            var t = go.transform;
            var s = new StringBuilder(go.activeInHierarchy ? "shown" : "hidden");
            s.Append(" at " + V(t.localPosition, "0.00") + " rot " + V(t.localEulerAngles, "0.0"));
            if (t.parent != null)
            {
                s.Append(" in " + t.parent.name);
            }
            var text = go.GetComponent<Text>();
            if (text != null)
            {
                s.Append(" text \"" + text.text + "\"");
            }
            var animator = go.GetComponent<Animator>();
            if (animator != null && animator.state != null)
            {
                s.Append(" animation " + animator.state);
            }
            var audio = go.GetComponent<AudioSource>();
            if (audio != null)
            {
                s.Append(" sound " + audio.state + " clip " + (audio.clip == null ? "none" : audio.clip.name) + " one-shots " + audio.oneShots);
            }
            var image = go.GetComponent<Image>();
            if (image != null)
            {
                s.Append(" fill " + image.fillAmount.ToString("0.00"));
            }
            var ffd = go.GetComponent<MegaFFD3x3x3>();
            if (ffd != null)
            {
                var moves = Lattice(ffd).Zip(lattices[ffd], (a, b) => Vector3.Distance(a, b)).Where(d => d > 0.0005f).ToList();
                s.Append(moves.Count == 0 ? " lattice at rest" : " lattice: " + moves.Count + " points moved, up to " + moves.Max().ToString("0.000"));
            }
            return s.ToString();
        }

        // The lattice's control points in its object's local space.
        public static Vector3[] Lattice(MegaFFD3x3x3 ffd)
        {
            return Enumerable.Range(0, ffd.NumPoints()).Select(i => ffd.transform.InverseTransformPoint(ffd.GetPointWorld(i))).ToArray();
        }

        static string V(Vector3 v, string format)
        {
            return "(" + string.Join(", ", new[] { v.x, v.y, v.z }.Select(c => N(c, format))) + ")";
        }

        // Rounded, with no "-0" and, for angles, no 360.
        static string N(float value, string format)
        {
            double r = Math.Round(value, format.Length - 2) + 0.0;
            return (format == "0.0" && r >= 360 ? r - 360 : r).ToString(format);
        }
    }
}
