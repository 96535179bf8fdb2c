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

    /// <summary>A one-frame press of a Rewired action, then a frame with it released.</summary>
    protected static void Press(int action)
    {
        FirstScene.Input.SetButton(action, true);
        Engine.Step();
        FirstScene.Input.SetButton(action, false);
        Engine.Step();
    }

    /// <summary>
    /// A one-frame press on a frame that runs a physics step: the player reads its buttons in
    /// FixedUpdate, where a Down on a frame without one (one frame in six) is never seen.
    /// </summary>
    protected static void PressInPhysicsStep(int action)
    {
        while (Time.time - Time.fixedTime < 0.0015f) Engine.Step();
        FirstScene.Input.SetButton(action, true);
        Engine.Step();
        FirstScene.Input.SetButton(action, false);
    }

    /// <summary>No exception was logged by a message, coroutine or callback.</summary>
    protected static void NoErrors() =>
        Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Exception || m.type == LogType.Error);
}
