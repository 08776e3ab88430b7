// Stand-in for the rest of the Unity engine that the scripts use (UnityEngine, UnityEngine.UI,
// UnityEngine.Rendering, UnityEngine.SceneManagement, UnityEngine.Serialization, TMPro): time, input,
// camera, cursor, application, log, attributes and plain components. Nothing is drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineHost.FrameTime;
        public static float time => (float)EngineHost.now;
        public static float timeSinceLevelLoad => (float)(EngineHost.now - EngineHost.loadTime);
    }

    /// <summary>
    /// Only five keys, numbered from zero, so their int values differ from Unity's KeyCode, where
    /// Escape is 27.
    /// </summary>
    public enum KeyCode { Escape, M, O, P, R }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keys.Contains(key);
        public static Vector3 mousePosition => EngineHost.mouse;
    }

    /// <summary>Perspective camera on a 1920 x 1080 screen, looking along its forward axis.</summary>
    public class Camera : Component
    {
        public float fieldOfView = 60;
        const float Width = 1920, Height = 1080;

        /// <summary>
        /// Gives the first active Camera with any tag, whereas Unity's Camera.main looks only for
        /// an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        float HalfHeight(float depth) => depth * System.MathF.Tan(fieldOfView * System.MathF.PI / 360);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * Width / Height;
            var local = new Vector3((p.x / Width * 2 - 1) * w, (p.y / Height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z), w = h * Width / Height;
            return new Vector3((local.x / w + 1) / 2 * Width, (local.y / h + 1) / 2 * Height, local.z);
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at true, unlike Unity, where it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
    public class SerializeField : System.Attribute { }
    public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : System.Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    /// <summary>
    /// Only a marker here: AddComponent does not add the required type, as Unity does.
    /// </summary>
    public class RequireComponent : System.Attribute { public RequireComponent(System.Type type) { } }
    public class ExecuteInEditMode : System.Attribute { }

    public enum ForceMode { Impulse }

    /// <summary>Holds velocities; no motion or collision is simulated.</summary>
    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity, angularVelocity;

        // Impulse, the one mode the scripts use, adds force / mass to the velocity at once.
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Light : Component
    {
        public float intensity = 1;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class MeshRenderer : Component { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// submesh and channel are ignored, so each call replaces the one array, where Unity keeps
        /// triangles per submesh and UVs per channel.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();

        // Nothing is rendered, so no normals are kept.
        public void RecalculateNormals() { }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A click (mouse down on its object) runs the listeners of onClick.</summary>
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        void OnMouseDown() => onClick.Invoke();

        public class ButtonClickedEvent
        {
            readonly List<System.Action> listeners = new List<System.Action>();
            public void AddListener(System.Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(call => call());
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeProfile : Object { }

    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Called during a frame, the load takes effect at the end of that frame.</summary>
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAs : System.Attribute { public FormerlySerializedAs(string oldName) { } }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
