using System.Globalization;
using System.Linq;
using System.Reflection;
using FMODUnity;
using PathCreation;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace Booth
{
    /// <summary>
    /// The start: does the engine's part. It loads a scene (Booth, or the one named on the command line),
    /// then reads typed commands, one a line, and runs frames for them; the scripts log to the output.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // A fixed seed makes the same command script give the same random values on every run,
            // so outputs can be compared.
            Random.InitState(1);
            Scenes.Register();
            SceneManager.LoadScene(args.Length > 0 ? args[0] : "Booth");
            string line;
            // Stops at the end of input or once the host reports a quit request, whichever comes
            // first.
            while (!EngineHost.QuitRequested && (line = System.Console.ReadLine()) != null)
                Run(line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any locale; a comma-decimal locale
        /// would otherwise reject or misread it.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static void Run(string[] words)
        {
            // A blank or all-space line splits to no words and does nothing.
            if (words.Length == 0) return;
            switch (words[0])
            {
                case "wait":
                    EngineHost.Run(Number(words[1]));
                    break;
                case "click":
                case "press":
                    // GameObject.Find only sees active objects, so a hidden object is reported as
                    // missing.
                    GameObject target = GameObject.Find(words[1]);
                    if (target == null)
                    {
                        System.Console.WriteLine("no active object " + words[1]);
                        return;
                    }
                    // Press leaves the button held until a release command. Click lets go straight
                    // after one frame, and no frame is run after its release.
                    EngineHost.MouseDown(target);
                    EngineHost.Step();
                    if (words[0] == "click") EngineHost.MouseUp();
                    break;
                case "release":
                    EngineHost.MouseUp();
                    EngineHost.Step();
                    break;
                case "mouse":
                    EngineHost.MoveMouse(Number(words[1]), Number(words[2]));
                    EngineHost.Step();
                    break;
                case "key":
                    EngineHost.Press(System.Enum.Parse<KeyCode>(words[1]));
                    EngineHost.Step();
                    break;
                case "look":
                    // Every GameObject has a Transform, so this lists each active object once.
                    foreach (GameObject go in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
                        System.Console.WriteLine(Describe(go));
                    break;
                default:
                    System.Console.WriteLine("commands: wait S, click NAME, press NAME, release, mouse X Y, key K, look");
                    break;
            }
        }

        /// <summary>What a player would see or hear of an object, and its enum fields.</summary>
        static string Describe(GameObject go)
        {
            string text = go.name + " " + go.transform.position;
            if (go.GetComponent<TMPro.TextMeshPro>() is TMPro.TextMeshPro tmp) text += " text=\"" + tmp.text + "\"";
            if (go.GetComponent<CanvasGroup>() is CanvasGroup group) text += " alpha=" + group.alpha.ToString("0.00");
            if (go.GetComponent<Light>() is Light light) text += " intensity=" + light.intensity.ToString("0.00");
            // An emitter is mentioned only while it plays.
            if (go.GetComponent<StudioEventEmitter>() is StudioEventEmitter sound && sound.IsPlaying()) text += " playing";
            if (go.GetComponent<Volume>() is Volume volume) text += " profile=" + volume.profile.name;
            if (go.GetComponent<Rigidbody>() is Rigidbody body) text += " velocity=" + body.velocity;
            if (go.GetComponent<PathCreator>() is PathCreator creator)
            {
                VertexPath path = creator.path;
                text += " path length=" + path.length.ToString("0.00") + " from " + path.GetPoint(0) + " to " + path.GetPoint(path.NumPoints - 1);
            }
            // Only public fields of enum type are listed; private state stays out.
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
                foreach (FieldInfo field in script.GetType().GetFields().Where(f => f.FieldType.IsEnum))
                    text += " " + field.Name + "=" + field.GetValue(script);
            return text;
        }
    }
}
