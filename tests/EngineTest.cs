/*
 * Gives each test a fresh world: the constructor resets the engine, seeds Random with 7 so random
 * picks repeat from run to run, and points Application.dataPath at a new temporary folder holding
 * the TextFiles subfolders the answer files go into, which Dispose then deletes. The engine and
 * dataPath are static, so test parallelization is turned off for the assembly.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world whose data folder is a fresh temporary one.</summary>
public abstract class EngineTest : System.IDisposable
{
    public void Dispose() => Directory.Delete(Application.dataPath, true);

    protected EngineTest()
    {
        Engine.Reset();
        Random.InitState(7);
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        foreach (var d in new[] { "Task1", "Task2/Task2Quiz", "InitialQuiz", "EndScene" })
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "TextFiles", d));
    }

    protected static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        if (parent != null) { o.transform.SetParent(parent.transform); o.transform.localPosition = Vector3.zero; }
        o.SetActive(active);
        return o;
    }

    protected static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Obj(name, parent, active).AddComponent<T>();

    protected static Camera MainCamera() => Obj("Main Camera", tag: "MainCamera").AddComponent<Camera>();

    /// <summary>
    /// The 0.01 tolerance absorbs float error in values such as Euler angles read back from
    /// rotations.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");

    protected static string Data(string file) => Path.Combine(Application.dataPath, "TextFiles", file);
}
