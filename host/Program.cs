using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: the data folder is set, the first scene's objects are built
/// from the game's own components, and the frame loop runs until the game quits or asks for a
/// level, then the log is printed.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "host-data");
        GameFiles.Prepare(dataFolder);
        Debug.Log("Data folder: " + dataFolder);

        new GameObject("xData").AddComponent<xData>();
        FrameLoop.Run(3f);
        FrameLoop.Quit();
        Debug.Log("Quit after " + Time.frameCount + " frames.");
        return 0;
    }
}
