// 调整世界时间

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Singleton that keeps its own slow-motion clock. SlowTime requests are kept in a list, and each
/// Update makes the smallest scale among unexpired requests the TimeScale. Drops in scale apply at
/// once, rises are tweened over RESUME_DURATION, and Callback fires on every applied change. It
/// never sets Unity's Time.timeScale; DeltaTime(true) and TimeSinceLevelLoad(true) give the scaled
/// values.
/// </summary>
public class TimeManager : MonoBehaviour
{
    // callback declaration for time scale change event
    public delegate void TimeScaleChangeCallBack();

    // callback variable assignment for time scale change events
    public static event TimeScaleChangeCallBack Callback;

    private const float RESUME_DURATION = 1f;

    private FPSCounter m_FpsCounter = new FPSCounter(.5f);

    private float m_DeltaTime = 0.0f;
    private bool m_IsPaused = false;

    private float m_RealDeltaTime = 0.0f;

    [SerializeField]
    private float m_TimeScale = 1;

    private float m_StoredTime = 0;
    private float m_TimeSinceLevelLoad = 0f;

    private float m_RealtimeSinceStartup = 0f;

    private List<TimeModel> timesList = new List<TimeModel>();

    // used to store temporary time scale states, such as resuming from full or 0 timescale to a custom timescale
    // which won't be filtered directly by the flags m_IsPaused or m_TimeScale
    protected Tween resumeTimeScaleTween = null;
    /// <summary>
    /// Last value passed to the TimeScale setter; m_TimeScale is the value in effect, which lags
    /// behind this during a tween.
    /// </summary>
    protected float m_Target_TimeScale;

    private TimeManager()
    {
    }

    private static TimeManager m_Instance = null;

    private void Awake()
    {
        // A second instance destroys only its own component, so the static accessors keep pointing
        // to the first one.
        if (m_Instance != null)
        {
            Destroy(this);
        }
        else
        {
            m_Instance = this;
        }
    }

    public static float DeltaTime(bool affectedBySlomo)
    {
        if (affectedBySlomo && Instance != null)
        {
            return Instance.m_DeltaTime;
        }
        else
        {
            return Time.deltaTime;
        }
    }

    public static void PauseTime()
    {
        if (Instance != null && !Instance.m_IsPaused)
        {
            Instance.m_IsPaused = true;
            vp_TimeUtility.Paused = true;
        }
    }

    private void SetTimeScaleInternal(float scale)
    {
        // While paused every change is dropped, including each step of a running tween, so
        // Callback does not fire.
        if (m_IsPaused)
        {
            return;
        }
        m_TimeScale = scale;
        if (Callback != null)
        {
            Callback.Invoke();
        }
    }

    /// <summary>
    /// Passing true returns the scaled time that Update accumulates, which stops while paused;
    /// false returns Unity's value.
    /// </summary>
    public static float TimeSinceLevelLoad(bool notAffectedBySlomo)
    {
        if (notAffectedBySlomo && Instance != null)
        {
            return Instance.timeSinceLevelLoad;
        }
        else
        {
            return Time.timeSinceLevelLoad;
        }
    }

    public static void UnpauseTime()
    {
        if (Instance != null && Instance.m_IsPaused)
        {
            Instance.m_IsPaused = false;
            vp_TimeUtility.Paused = false;
            // Changes made while paused were dropped, so the target is set back to the scale in
            // use and the next Update applies the wanted scale again.
            Instance.m_Target_TimeScale = Instance.m_TimeScale;
        }
    }

    private void Update()
    {
        UpdateFPS();
        // Unaffected by Time.timeScale and by pausing; on the first frame it equals the full time
        // since startup, because the stored value starts at 0.
        m_RealDeltaTime = Time.realtimeSinceStartup - m_RealtimeSinceStartup;
        m_RealtimeSinceStartup = Time.realtimeSinceStartup;
        if (m_IsPaused)
        {
            m_DeltaTime = 0.0f;
        }
        else
        {
            m_TimeSinceLevelLoad += computeDeltaTime;
            m_DeltaTime = computeDeltaTime;
        }

        var currentTimeScale = 1f;
        // Walks backward so that RemoveAt skips nothing. Durations count down in scaled time and
        // do not advance while paused. The smallest live scale wins: requests at 0.5 and 0.2 give
        // 0.2, then 0.5 after the 0.2 request expires, and 1 once none remain.
        for (var i = timesList.Count; i > 0;)
        {
            i--;
            timesList[i].durationLeft -= m_DeltaTime;
            if (timesList[i].durationLeft > 0)
            {
                if (currentTimeScale > timesList[i].timeScale)
                {
                    currentTimeScale = timesList[i].timeScale;
                }
            }
            else
            {
                timesList.RemoveAt(i);
            }
        }
        TimeScale = currentTimeScale;
    }

    private float computeDeltaTime
    {
        get
        {
            if (m_IsPaused)
            {
                return 0f;
            }
            // Unity's deltaTime already includes Time.timeScale, so that factor is divided out and
            // this manager's scale applied: at Unity scale 1 and TimeScale 0.25, a 0.02 s frame
            // counts as 0.005 s.
            return Time.timeScale <= 0f ? 0f : (Time.deltaTime*(TimeScale/Time.timeScale));
        }
    }

    private float timeSinceLevelLoad
    {
        get
        {
            return m_TimeSinceLevelLoad;
        }
    }

    public static float FPS
    {
        get
        {
            return Instance == null ? 0 : Instance.m_FpsCounter.Value;
        }
    }

    private static TimeManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public static float RealDeltaTime
    {
        get
        {
            if (Instance == null)
            {
                return Time.deltaTime;
            }
            return Instance.m_RealDeltaTime;
        }
    }

    private void OnDestroy()
    {
        if (m_IsPaused)
        {
            UnpauseTime();
        }
    }

    private void UpdateFPS()
    {
        var deltaTime = Time.deltaTime;
        var timeScale = Time.timeScale;
        // Measures FPS on unscaled frame time, and skips frames where either value is about zero.
        if (deltaTime > float.Epsilon && timeScale > float.Epsilon)
            m_FpsCounter.Update(deltaTime/timeScale);
    }

    public static float TimeScale
    {
        set
        {
            // Compared with the target, not the current value, so setting the same target every
            // frame does not restart a running tween.
            if (Instance.m_Target_TimeScale != value)
            {
                if (value < 1)
                {
                    Messenger.Broadcast("GAMING/SLOW_TIME_ACTIVE");
                }
                else
                {
                    Messenger.Broadcast("GAMING/SLOW_TIME_DEACTIVE");
                }

                Instance.m_Target_TimeScale = value;
                // if current time scale change (process) is running, kill it
                if (Instance.resumeTimeScaleTween != null)
                {
                    // A rise still running is stopped first, so a new drop takes effect
                    // immediately.
                    Instance.resumeTimeScaleTween.Kill();
                }
                // target time scale is smaller, just apply it
                if (Instance.m_TimeScale > value)
                {
                    Instance.SetTimeScaleInternal(value);
                }
                // target time scale is larger, tween to it
                else if (Instance.m_TimeScale < value)
                {
                    // Each tween step goes through SetTimeScaleInternal, so Callback fires on
                    // every step. SetUpdate(true) runs the tween on unscaled time, so it finishes
                    // even when Unity's time scale is low or zero.
                    Instance.resumeTimeScaleTween = DOTween.To(() => TimeScale, Instance.SetTimeScaleInternal, Instance.m_Target_TimeScale, RESUME_DURATION)
                        .SetSpeedBased(false)
                        .SetUpdate(true)
                        .OnKill(() =>
                        {
                            Instance.resumeTimeScaleTween = null;
                        });
                    Instance.resumeTimeScaleTween.timeScale = 1;
                }
            }
        }

        get { return Instance.m_TimeScale; }
    }

    public static bool SlowTime(float timeScale, float duration,bool realTime=false) 
    {
        TimeModel request=new TimeModel();
        if (realTime) {
            // The countdown runs in scaled time, so real seconds are converted: 2 real seconds at
            // 0.5 become 1 scaled second, which takes 2 real seconds to run out. A realTime
            // request at scale 0 gets duration 0 and is removed on the next Update.
            duration *= timeScale;   
        }
        request.durationLeft = duration;
        request.timeScale = timeScale;
        // The scale applies now only if it is below the current one; otherwise the request waits
        // in the list and counts once Update finds it the smallest.
        SetTimeScale(timeScale);
        m_Instance.timesList.Add(request);
        return true;
    }

    /// <summary>
    /// Only ever lowers the scale: it returns false and changes nothing unless the requested scale
    /// is below the current one.
    /// </summary>
    public static bool SetTimeScale(float timeScale)
    {
        if (TimeScale> timeScale) {
            TimeScale = timeScale;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears only the pending requests; the next Update then finds none and sets the target back
    /// to 1, which is tweened up.
    /// </summary>
    public static void ForceStopTimeScale()
    {
        Instance.timesList.Clear();
    }

    /// <summary>
    /// One slow-motion request: its remaining duration in scaled seconds and its scale.
    /// </summary>
    class TimeModel 
    {
        public float durationLeft;
        public float timeScale;
    }
}
