/*
 * A pausable stopwatch that measures against scaled game time or, when ignoreTimeScale is set,
 * real time since startup. A start of -1 means the timer is stopped. The fix field alternates
 * meaning: while running it holds total paused time, and while paused it holds the pause moment
 * minus that total, so Elapsed stays frozen. Close is permanent, and every later call logs an
 * error and returns.
 */
using UnityEngine;

public class PCT
{
    private const string TAG = "PCT";

    float interval;

    protected System.Action action;

    protected System.Func<bool> func;

    protected PCTType type;

    bool ignoreTimeScale;

    float start = -1;

    /// <summary>
    /// For example, start at 10 and pause at 14 set fix to 14. Resuming at 20 sets fix to 6, so at
    /// 25 Elapsed is 25 - 10 - 6 = 9.
    /// </summary>
    protected float fix;

    bool isPause;

    /// <summary>
    /// Second pause flag, set by the subclass for application pauses; it uses the same fix
    /// arithmetic as isPause.
    /// </summary>
    protected bool isPause2;

    protected float time
    {
        get
        {
            return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        }
    }

    PCT(float _interval, PCTType _type, bool _ignoreTimeScale)
    {
        interval = _interval;
        type = _type;
        ignoreTimeScale = _ignoreTimeScale;
    }

    public PCT(float _interval, System.Action _action, PCTType _type, bool _ignoreTimeScale)
        : this(_interval, _type, _ignoreTimeScale)
    {
        action = _action;
        func = null;

        // A timer built with a null callback starts out closed.
        IsClosed = action == null;
    }

    public PCT(float _interval, System.Func<bool> _func, PCTType _type, bool _ignoreTimeScale)
        : this(_interval, _type, _ignoreTimeScale)
    {
        func = _func;
        action = null;

        IsClosed = func == null;
    }

    protected void Log(object message)
    {
    }

    protected bool AlreadyClosed()
    {
        if (IsClosed)
        {
            DEBUG.LogErrorWithTag(TAG, "Already Closed!");
        }

        return IsClosed;
    }

    /// <summary>
    /// Get whether this <see cref="PCT"/> is closed.
    /// </summary>
    /// <remarks>
    /// Once this CoroutineTimer is closed, not only peforming partial actions become vanity, and also being meaningless.
    /// </remarks>
    public bool IsClosed { get; private set; }

    public bool Enabled
    {
        get
        {
            return start != -1;
        }
    }

    public bool Paused
    {
        get
        {
            return isPause;
        }
    }

    public float Elapsed
    {
        get
        {
            // Returns 0 while stopped. While either pause flag is set, the result equals fix minus
            // start, which does not change over time.
            return Enabled ? time - start - ((isPause || isPause2) ? (time - fix) : fix) : 0;
        }
    }

    public float Interval
    {
        get
        {
            return interval;
        }
    }

    /// <summary>
    /// Stop then Start, so elapsed time counts again from zero at the current moment.
    /// </summary>
    public void Restart()
    {
        if (AlreadyClosed())
            return;

        Log("Restart.");

        Stop();

        Start();
    }

    /// <summary>
    /// Resumes when paused. Otherwise it starts only if stopped, so calling it on a running timer
    /// has no effect.
    /// </summary>
    public void Start()
    {
        if (AlreadyClosed())
            return;

        if (isPause)
        {
            Log("Resume.");

            fix = time - fix;

            isPause = false;
        }
        else
        {
            if (!Enabled)
            {
                Log("Start.");

                start = time;
            }
        }
    }

    public void Stop()
    {
        if (AlreadyClosed())
            return;

        if (Enabled)
        {
            Log("Stop.");

            start = -1;
            fix = 0;

            isPause = false;
        }
    }

    public void Pause()
    {
        if (AlreadyClosed())
            return;

        if (Enabled && !isPause)
        {
            Log("Pause.");

            isPause = true;
            fix = time - fix;
        }
    }

    public void Close()
    {
        if (AlreadyClosed())
            return;

        Stop();

        Log("Close.");

        IsClosed = true;
    }
}
