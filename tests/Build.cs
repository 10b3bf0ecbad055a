using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is one for the whole run
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds what the game's scenes hold, on a fresh data folder
static class Build
{
    // A new install of a NEW player; returns the console's output from now on
    public static StringWriter NewFolder()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "flowtest", Guid.NewGuid().ToString());
        DataContainer<Data.Root>.SetPostfix("NEW");
        var log = new StringWriter();
        Console.SetOut(log);
        return log;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    public static void Frames(int count, float seconds = 0.02f)
    {
        for (int i = 0; i < count; i++)
            Host.Frame(seconds);
    }
}
