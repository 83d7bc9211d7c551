using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: the data folder is set, the first scene's objects are built
/// from the game's own components, and the frame loop runs until the splash screen's level load
/// has happened; then the game quits and the log is printed.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "--level")
        {
            return LevelRun.Run(args);
        }
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "host-data");
        GameFiles.Prepare(dataFolder);
        Debug.Log("Data folder: " + dataFolder);

        StartScene.Build();
        bool loaded = FrameLoop.RunUntil(() => Application.loadRequests.Count > 0 && !Application.isLoadingLevel, 10f);
        Debug.Log(loaded ? "Level loaded at " + Time.time.ToString("0.0") + " s: " + string.Join(", ", Application.loadRequests) : "No level was loaded.");
        Debug.Log("First launch: " + PlayerPrefs.HasKey("Sound") + " sound set, first startup day " + xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "FirstStartupDay", System.DateTime.MinValue).ToString("u"));
        FrameLoop.Quit();
        Debug.Log("Analytics: " + string.Join(", ", TalkingDataPlugin.records));
        Debug.Log("Quit after " + Time.frameCount + " frames.");
        return loaded ? 0 : 1;
    }
}
