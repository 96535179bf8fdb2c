// Every test starts from an empty world, with simulated time and its own PlayerPrefs folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Engine.Reset();
        // The game's own statics outlive a scene, as they outlive a scene load in the engine.
        TempManager.hasStartGame = false;
        TempManager.m_switchSaveData.Clear();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    /// <summary>Runs frames for this many seconds of simulated time.</summary>
    protected static void Seconds(float seconds) => Engine.Step(Mathf.CeilToInt(seconds * 60f));

    /// <summary>No exception was logged by a message, coroutine or callback.</summary>
    protected static void NoErrors() =>
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Exception || m.type == LogType.Error);
}
