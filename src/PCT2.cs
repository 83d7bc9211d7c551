/*
 * Adds the per-frame firing step and the application-pause handling that PersistentCoroutine
 * drives. Once Elapsed passes Interval, the callback runs and the type decides whether the timer
 * stops, restarts or closes. A Func callback that returns false or throws makes the timer restart
 * and try again after another interval.
 */
using UnityEngine;

public class PCT2 : PCT
{
    public PCT2(float _interval, System.Action _action, PCTType _type, bool _ignoreTimeScale)
        : base(_interval, _action, _type, _ignoreTimeScale)
    {
    }

    public PCT2(float _interval, System.Func<bool> _func, PCTType _type, bool _ignoreTimeScale)
        : base(_interval, _func, _type, _ignoreTimeScale)
    {
    }

    /// <summary>
    /// Fires only on the first frame where Elapsed strictly exceeds Interval. For example, a Loop
    /// timer with interval 2 fires about every 2 seconds, each restart counting from the frame it
    /// fired. Exceptions from callbacks are swallowed.
    /// </summary>
    public void _Invoke()
    {
        if (AlreadyClosed())
            return;

        if (Enabled && !Paused && Elapsed > Interval)
        {
            if (action != null)
            {
                try
                {
                    action();
                }
                catch
                {
                }

                switch (type)
                {
                    case PCTType.Idle:
                        Stop();
                        break;
                    case PCTType.Loop:
                        Restart();
                        break;
                    case PCTType.Once:
                        Close();
                        break;
                }
            }

            if (func != null)
            {
                bool complete = false;

                try
                {
                    complete = func();
                }
                catch
                {
                }

                // A false result restarts the timer, so the func is polled once per interval until
                // it returns true.
                if (complete)
                {
                    switch (type)
                    {
                        case PCTType.Idle:
                        case PCTType.Loop:
                            Stop();
                            break;
                        case PCTType.Once:
                            Close();
                            break;
                    }
                }
                else
                {
                    Restart();
                }
            }
        }
    }

    /// <summary>
    /// Application-pause freeze, skipped while the user has paused the timer so the two fix
    /// adjustments do not stack.
    /// </summary>
    public void _Pause()
    {
        if (AlreadyClosed())
            return;

        if (Enabled && !Paused && !isPause2)
        {
            fix = time - fix;

            isPause2 = true;
        }
    }

    public void _Resume()
    {
        if (AlreadyClosed())
            return;

        if (Enabled && !Paused && isPause2)
        {
            isPause2 = false;

            fix = time - fix;
        }
    }
}
