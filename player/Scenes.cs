using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MegaFiers;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// A built scene: its objects, in the order they were made, and its main script.
    /// </summary>
    public class Scene
    {
        public Scene(MonoBehaviour main, List<GameObject> objects)
        {
            Main = main;
            Objects = objects;
        }

        public MonoBehaviour Main { get; }

        public List<GameObject> Objects { get; }

        public GameObject Find(string name)
        {
            return Objects.FirstOrDefault(g => g.name == name);
        }
    }

    /// <summary>
    /// Does in code what a Unity scene file does: makes the objects and binds the scripts' fields.
    /// </summary>
    public static class Scenes
    {
        public static readonly string[] Names =
        {
            "DemoCtrl1", "DemoCtrl2", "DemoCtrl3", "DemoTest", "DemoTest2", "DemoTest4", "DemoTest_gyro2", "viedo", "sensors", "sdk"
        };

        // Local z of the tweezers at start and of the dirt, inside the range each script's own
        // move code allows.
        static readonly Dictionary<string, (float start, float dirt)> Tracks = new Dictionary<string, (float, float)>
        {
            ["DemoCtrl1"] = (2.5f, 4.5f),
            ["DemoCtrl2"] = (4f, 6f),
            ["DemoCtrl3"] = (2f, 4.5f),
            ["DemoTest"] = (-5f, -4f),
            ["DemoTest2"] = (4f, 6f),
            ["DemoTest4"] = (4f, 6f),
            ["DemoTest_gyro2"] = (-5f, -4f)
        };

        // Screen positions, in pixels, of the UI objects that touches find by place.
        static readonly Dictionary<string, Vector3> Screen = new Dictionary<string, Vector3>
        {
            ["XTouch"] = new Vector3(540, 400, 0),
            ["RotateIcon"] = new Vector3(900, 300, 0)
        };

        public static Scene Build(string name)
        {
            Host.Reset();
            MonoBehaviour main;
            if (Tracks.TryGetValue(name, out var track))
            {
                main = BuildTweezers(Type.GetType(name), track.start, track.dirt);
            }
            else if (name == "viedo")
            {
                main = BuildViedo();
            }
            else if (name == "sensors")
            {
                main = Make("ggtest").AddComponent<ggtest>();
                Bind(main);
                Make("heading").AddComponent<Text>().gameObject.AddComponent<MSP_CompassHeadingText>();
                Make("switch").AddComponent<MSP_SwitchInputMethod>();
            }
            else if (name == "sdk")
            {
                main = XSdk.instance;
            }
            else
            {
                throw new ArgumentException("no scene " + name);
            }
            var objects = Host.objects.ToList();
            foreach (var go in objects.Where(g => Screen.ContainsKey(g.name)))
            {
                go.transform.position = Screen[go.name];
            }
            return new Scene(main, objects);
        }

        static MonoBehaviour BuildTweezers(Type type, float start, float dirtZ)
        {
            var ear = type.GetField("niezicenterobj") != null ? Make("niezicenterobj").transform : null;
            Make("center", ear);
            // The script sits on the tweezers, so it hears their trigger contacts.
            var niezi = Make("niezi", ear, new Vector3(0, -0.5f, start));
            var main = (MonoBehaviour)niezi.AddComponent(type);
            niezi.AddComponent<Collider>().radius = 0.3f;
            type.GetField("niezi_ani").SetValue(main, niezi.AddComponent<Animator>());
            var dirt = Make("dirt", null, new Vector3(0, -0.5f, dirtZ));
            dirt.AddComponent<Collider>().radius = 0.3f;
            dirt.AddComponent<Dirt>().ffd = dirt.AddComponent<MegaFFD3x3x3>();
            Bind(main);
            ((AudioSource)type.GetField("SoundPlayer").GetValue(main)).clip = new AudioClip { name = "scrape" };
            return main;
        }

        static MonoBehaviour BuildViedo()
        {
            var main = Make("viedo").AddComponent<viedo>();
            main.ctrl = Make("ctrl").AddComponent<viedo_ctrl>();
            main.ctrl.cam = Make("maincam").AddComponent<viedo_camera>();
            main.ctrl.cam.gameObject.AddComponent<Camera>();
            main.ui = Make("ui").AddComponent<viedo_ui>();
            Make("imgfill", main.ui.transform).AddComponent<Image>();
            main.dirts = new viedo_dirt[3];
            main.gongjus = new viedo_gongju[3];
            // Each step: a centre that the rotate gesture turns, the dirt 3 units in front of the
            // tool, the target inside the dirt; the tool faces the dirt, and drawing it back out
            // to z 2 finishes.
            for (int i = 0; i < 3; i++)
            {
                string n = (i + 1).ToString();
                var centre = Make("center" + n);
                var dirt = Make("dirt" + n, centre.transform, new Vector3(0, 0, 1));
                dirt.transform.localEulerAngles = new Vector3(0, 180, 0);
                main.dirts[i] = dirt.AddComponent<viedo_dirt>();
                main.dirts[i].ani_tar = dirt.AddComponent<Animator>();
                main.dirts[i].ani_name = "dirt" + n;
                main.dirts[i].ani_time = 1.5f;
                var tool = Make("gongju" + n, centre.transform, new Vector3(0, 0, 4));
                tool.transform.localEulerAngles = new Vector3(0, 180, 0);
                main.gongjus[i] = tool.AddComponent<viedo_gongju>();
                main.gongjus[i].trans_tar = Make("trans_tar" + n, dirt.transform).transform;
                main.gongjus[i].center = centre.transform;
                main.gongjus[i].ani_ctrl = tool.AddComponent<Animator>();
                main.gongjus[i].ani_name = "gongju" + n;
                typeof(viedo).GetField("step" + n).SetValue(main, new[] { Make("step" + n) });
            }
            main.ctrl.rotCenterObj = main.gongjus[0].center.gameObject;
            Bind(main);
            Bind(main.ctrl);
            Bind(main.ctrl.cam);
            Bind(main.ui);
            main.ctrl.canctrls = new[] { main.ctrl.XTouch.gameObject, main.ctrl.RotateIcon };
            return main;
        }

        static GameObject Make(string name, Transform parent = null, Vector3 position = default)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = position;
            go.transform.localRotation = Quaternion.identity;
            return go;
        }

        /// <summary>
        /// As the inspector binds them: each unset public field to the object of its name, made
        /// where there is none, with the component its type needs.
        /// </summary>
        static void Bind(MonoBehaviour script)
        {
            foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = field.FieldType;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || (UnityEngine.Object)field.GetValue(script) != null)
                {
                    continue;
                }
                var go = GameObject.Find(field.Name) ?? new GameObject(field.Name);
                field.SetValue(script, type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type));
            }
        }
    }
}
