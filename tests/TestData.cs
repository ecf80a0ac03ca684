using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in is one static scene, so tests run one at a time, each on a new data folder.
public static class TestData
{
    public static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    public static void ResetHost()
    {
        Host.Reset(NewFolder(), 1);
    }
}
