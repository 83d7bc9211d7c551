/*
 * Startup component: it turns off debug output and initialises DOTween. On first launch it sets
 * the language and records the first startup day. After each scene load it recomputes the UICamera
 * drag and click thresholds from the screen size. Escape exits unless a guide is running.
 * Analytics sessions follow start, pause, resume and quit, and Start reports a payment range once
 * per raised tier after the first day.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Initialize : MonoBehaviour
{
    public float PixelRatioForDragThreshold = 0.5f;
    public float PixelRatioForClickThreshold = 2.5f;

    void Awake()
    {
        DEBUG.Disabled = true;
        DEBUG.Log("***** STARTUP *****");
        
        DOTween.Init();

        // FirstStartup defaults to true, so this block runs until the flag is saved as false
        // below.
        if (xDataPrefs.Get("FirstStartup", true))
        {
            Localization.language = "Chinese";
            if (!PlayerPrefs.HasKey("Sound"))
            {
                AudioController.Mute = true;
                AudioController.Mute = false;
            }
            else
            {
                AudioController.Mute = AudioController.Mute;
            }

            xDataPrefs.Set("FirstStartup", false);
            // Saved in the analytics profile group; Start reads it back to decide whether a day
            // has passed.
            xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "FirstStartupDay", System.DateTime.UtcNow);
        }

        GCMusic();
    }

    void GCMusic()
    {
    }

    void OnLevelWasLoaded(int level)
    {
        // The thresholds are a percentage of the screen diagonal. At 1280x720 a ratio of 0.5 gives
        // sides of 6.4 and 3.6, so the drag threshold is about 7.3 pixels; the click ratio of 2.5
        // gives about 36.7.
        float dragRatio = PixelRatioForDragThreshold / 100f;
        float clickRatio = PixelRatioForClickThreshold / 100f;

        float dragThreshold = Mathf.Sqrt(Mathf.Pow(Screen.width * dragRatio, 2) + Mathf.Pow(Screen.height * dragRatio, 2));
        float clickThreshold = Mathf.Sqrt(Mathf.Pow(Screen.width * clickRatio, 2) + Mathf.Pow(Screen.height * clickRatio, 2));

        UICamera.eventHandler.mouseDragThreshold = dragThreshold;
        UICamera.eventHandler.mouseClickThreshold = clickThreshold;
        UICamera.eventHandler.touchDragThreshold = dragThreshold;
        UICamera.eventHandler.touchClickThreshold = clickThreshold;

        DEBUG.Log(string.Format(">>>>> W:{0} H:{1} DT:{2} CT:{3} <<<<<", Screen.width, Screen.height, dragThreshold, clickThreshold));
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // 结束游戏返回游戏门户（游戏退出时使用）
            if ((!GameManager.IsGuiding))
            {
                UIPopup.KillAll();

                com.belranex.egame.Tools.Exit();
            }
        }
    }

    void Start()
    {
        TDAnalyticsPlugin.StartSession();

        DateTime startupDate = xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "FirstStartupDay", System.DateTime.UtcNow);

        // Runs only once at least a full day has passed since the stored FirstStartupDay, which
        // defaults to now.
        if ((System.DateTime.UtcNow - startupDate).Days > 0)
        {
            // Both indexes default to -1 when never stored. The previous index changes only when a
            // report is sent, so each increase in tier is reported once.
            int lastPayRangeIndex = xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndexPrevious", -1);
            int totalPayRangeIndex = xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", -1);
            string chapterLevel = xDataPrefs.Get(TDAnalyticsPlugin.TDProfile, "ChapterLevel", string.Empty);

            if (lastPayRangeIndex < 0)
            {
                // The first report needs both a recorded tier and a chapter level. The tier
                // indexes PaymentRange directly, so it must lie within that array.
                if (totalPayRangeIndex >= 0 && !string.IsNullOrEmpty(chapterLevel))
                {
                    TDAnalyticsPlugin.TrackingEventWithSingleParam("Payment", string.Empty, TDAnalyticsPlugin.PaymentRange[totalPayRangeIndex], chapterLevel);
                    xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndexPrevious", totalPayRangeIndex);
                }
            }
            else if (lastPayRangeIndex < totalPayRangeIndex && !string.IsNullOrEmpty(chapterLevel))
            {
                // Later reports fire only when the tier has risen above the last one sent.
                TDAnalyticsPlugin.TrackingEventWithSingleParam("Payment", string.Empty, TDAnalyticsPlugin.PaymentRange[totalPayRangeIndex], chapterLevel);
                xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndexPrevious", totalPayRangeIndex);
            }
        }
    }

    /// <summary>
    /// Stops the analytics session while paused and restarts it on resume, so time in the
    /// background is not counted.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            TDAnalyticsPlugin.StopSession();
        }
        else
        {
            TDAnalyticsPlugin.StartSession();
        }
    }

    void OnApplicationQuit()
    {
        TDAnalyticsPlugin.StopSession();
    }
}
