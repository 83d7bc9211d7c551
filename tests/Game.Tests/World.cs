using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One data folder for the whole run, as a device has one: the game's statics read it once.
/// Each test starts from an empty scene.
/// </summary>
public static class World
{
    public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    public static void Start()
    {
        GameFiles.Prepare(DataFolder);
        FrameLoop.Reset();
    }
}
