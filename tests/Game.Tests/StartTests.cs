/*
 * Three tests start a fresh world, prepare the stored prefs, build the start scene and advance a
 * simulated frame loop. Each then checks the prefs written, the analytics records and the scene
 * loads requested.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstLaunchWritesItsPrefsStartsAnalyticsAndTheSplashAsksForTheMenu()
    {
        World.Start();
        xDataPrefs.Remove("FirstStartup");
        PlayerPrefs.DeleteKey("Sound");

        StartScene.Build();
        // After 2 s the splash must not have asked for a scene yet. RunUntil then waits up to 5 s
        // for a request whose load has finished.
        FrameLoop.Run(2f);
        Assert.Empty(Application.loadRequests);
        Assert.True(FrameLoop.RunUntil(() => Application.loadRequests.Count > 0 && !Application.isLoadingLevel, 5f));

        Assert.Equal(new[] { "UI" }, Application.loadRequests);
        Assert.False(xDataPrefs.Get("FirstStartup", true));
        Assert.True(PlayerPrefs.HasKey("Sound"));
        DateTime firstDay = xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "FirstStartupDay", DateTime.MinValue);
        Assert.True((DateTime.UtcNow - firstDay).TotalMinutes < 1);
        Assert.Equal("SessionStarted", TalkingDataPlugin.records.Last().Method);
        Assert.Null(GameObject.Find("SplashScreen"));
    }

    [Fact]
    public void ALaunchADayLaterReportsThePaymentRangeOnceInsideTheSession()
    {
        World.Start();
        TDAnalyticsPlugin.PaymentRange.Clear();
        xDataPrefs.Set("FirstStartup", false);
        // The first startup day is two days back, so this launch is not the first day.
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "FirstStartupDay", DateTime.UtcNow.AddDays(-2));
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 3);
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "ChapterLevel", "3-5");
        // With no previous index stored, index 3 is reported once and then kept as the previous
        // one.
        xDataPrefs.Remove(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndexPrevious");

        StartScene.Build();
        FrameLoop.Step();

        var payments = TalkingDataPlugin.records.Where(r => r.EventId == "Payment").ToList();
        Assert.Single(payments);
        Assert.Equal("3-5", payments[0].Parameters["16-20"]);
        Assert.Equal("SessionStarted", TalkingDataPlugin.records.First().Method);
        Assert.Equal(3, xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndexPrevious", -1));
    }

    [Fact]
    public void PauseAndQuitSaveTheStoreAndStopTheAnalyticsSession()
    {
        World.Start();
        StartScene.Build();
        FrameLoop.Step();
        // With AutoSave off, the value reaches storage only through Pause or Quit. A new
        // xDataFactory on the same identifier reads what was actually written.
        xDataPrefs.AutoSave = false;
        try
        {
            xDataPrefs.Set("J1Unsaved", 1);
            FrameLoop.Pause(true);
            Assert.Equal(1, new xDataFactory("xData", xDataPrefs.UniqueIdentifier).Get("J1Unsaved", 0));
            Assert.Equal("SessionStoped", TalkingDataPlugin.records.Last().Method);

            FrameLoop.Pause(false);
            xDataPrefs.Set("J1Unsaved", 2);
            FrameLoop.Quit();
            Assert.Equal(2, new xDataFactory("xData", xDataPrefs.UniqueIdentifier).Get("J1Unsaved", 0));
        }
        finally
        {
            // AutoSave is turned back on even when an assertion fails, so the shared store is
            // restored for later tests.
            xDataPrefs.AutoSave = true;
        }
    }
}
