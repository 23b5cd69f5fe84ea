using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh stand-in and builds its objects as a scene file would hold them.
/// </summary>
public abstract class LevelTest
{
    protected LevelTest()
    {
        Engine.Reset();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
    }

    protected static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.True(Math.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");
    }

    /// <summary>
    /// What the scripts print while the action runs.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static GameObject Ground() => Scenes.Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));

    protected static void MainCamera(float yaw)
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.rotation = Quaternion.Euler(30f, yaw, 0f);
        camera.AddComponent<Camera>();
    }
}

/// <summary>
/// Counts what a button or target asks of its linked object.
/// </summary>
public class Probe : Interactable
{
    public int interacts;
    public int alternates;

    public override void Interact() => interacts++;
    public override void InteractAlternate() => alternates++;
}
