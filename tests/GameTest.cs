using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, like the engine, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene with its own persistentDataPath.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Debug.Quiet = true;
        GameLoop.Reset(dataPath);
    }

    /// <summary>A trigger zone ahead of the player's start, asleep until the test has set its fields.</summary>
    protected static T Zone<T>(string name, float z = 2f) where T : Component
    {
        BoxCollider box = Host.Add<BoxCollider>(name, null);
        box.gameObject.SetActive(false);
        box.isTrigger = true;
        box.size = new Vector3(2f, 2f, 1f);
        box.transform.position = new Vector3(0f, 1f, z);
        return box.gameObject.AddComponent<T>();
    }

    protected static void Walk(float seconds)
    {
        GameLoop.Press(KeyCode.W);
        GameLoop.Run(seconds);
        GameLoop.Release(KeyCode.W);
    }

    /// <summary>The left mouse button, pressed for one frame.</summary>
    protected static void Click()
    {
        GameLoop.Tap(KeyCode.Mouse0);
    }

    public void Dispose()
    {
        Assert.Empty(GameLoop.Errors);
        Directory.Delete(dataPath, true);
    }
}
