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

    public void Dispose()
    {
        Assert.Empty(GameLoop.Errors);
        Directory.Delete(dataPath, true);
    }
}
