using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh install: an empty save folder and no objects.</summary>
public abstract class Fresh : IDisposable
{
    const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
    /// <summary>A private field of the game's code, read or set where the inspector or the game would.</summary>
    protected static object Field<T>(T owner, string name) => typeof(T).GetField(name, Private).GetValue(owner);
    protected static void SetField<T>(T owner, string name, object value) => typeof(T).GetField(name, Private).SetValue(owner, value);

    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "penguin-tests-" + Guid.NewGuid().ToString("N"));

    protected Fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_DIR", SaveDir);
        StandIn.Reset();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        StandIn.Reset();
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }
}
