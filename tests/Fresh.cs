using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh install: an empty save folder and no objects.</summary>
public abstract class Fresh : IDisposable
{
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
