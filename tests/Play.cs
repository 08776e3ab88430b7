using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives a scene as the start does: load, frames, mouse and keys.</summary>
static class Play
{
    public static void Load(string scene = "Booth")
    {
        Booth.Scenes.Register();
        SceneManager.LoadScene(scene);
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    public static void Click(string name)
    {
        EngineHost.MouseDown(Find(name));
        EngineHost.Step();
        EngineHost.MouseUp();
    }

    /// <summary>Waits out the opening, lifts the handset and types the keys.</summary>
    public static void LiftAndDial(string keys)
    {
        EngineHost.Run(11);
        Lift();
        Dial(keys);
    }

    /// <summary>Clicks the handset on its cradle and waits until it floats.</summary>
    public static void Lift()
    {
        Click("Sluchatko");
        EngineHost.Run(1);
    }

    public static void Dial(string keys)
    {
        foreach (char key in keys)
        {
            Click(key.ToString());
            EngineHost.Run(0.3f);
        }
    }

    public static string DisplejText => Find("Displej").GetComponent<TMPro.TextMeshPro>().text;

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");

    public static float Alpha(string name) => Find(name).GetComponent<CanvasGroup>().alpha;

    public static fensavex.Sluchatko Sluchatko => Find("Sluchatko").GetComponent<fensavex.Sluchatko>();

    public static bool Playing(string name) => Find(name).GetComponent<FMODUnity.StudioEventEmitter>().IsPlaying();
}
