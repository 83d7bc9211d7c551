/*
 * Hosts PCT2 timers and image downloads on one shared component. Update calls _Invoke on every
 * open timer each frame, and an application pause is forwarded as _Pause or _Resume. Closed timers
 * are dropped from the list the next time it is walked. Timer and Timer2 create only PCT2
 * instances, which the cast in doTimers relies on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PersistentCoroutine : MonoBehaviour
{
    static PersistentCoroutine Instance
    {
        get
        {
            return Singleton<PersistentCoroutine>.Instance;
        }
    }

    public List<PCT> Timers { get; private set; }

    void Awake()
    {
        Timers = new List<PCT>();
    }

    void OnApplicationPause(bool isPause)
    {
        doTimers((PCT2 timer) => { if (isPause) { timer._Pause(); } else { timer._Resume(); } });
    }

    void Update()
    {
        doTimers((PCT2 timer) => { timer._Invoke(); });
    }

    void doTimers(Action<PCT2> action)
    {
        if (Timers.Count > 0)
        {
            // Walks a copy so closed timers can be removed, and callbacks can add timers, without
            // changing the list being iterated.
            new List<PCT>(Timers).ForEach((PCT timer) =>
            {
                if (timer.IsClosed)
                {
                    Timers.Remove(timer);
                }
                else
                {
                    if (action != null)
                    {
                        action((PCT2)timer);
                    }
                }
            });
        }
    }

    /// <summary>
    /// The new timer starts out stopped; the caller must call Start before it can fire.
    /// </summary>
    static public PCT Timer(float interval, Action action, PCTType type = PCTType.Idle, bool ignoreTimeScale = true)
    {
        PCT2 pct = new PCT2(interval, action, type, ignoreTimeScale);

        Instance.Timers.Add(pct);

        return pct;
    }

    static public PCT Timer2(float interval, Func<bool> func, PCTType type = PCTType.Idle, bool ignoreTimeScale = true)
    {
        PCT2 pct = new PCT2(interval, func, type, ignoreTimeScale);

        Instance.Timers.Add(pct);

        return pct;
    }

    #region Fetch RemoteImage
    static public void FetchRemoteImage(string url, FRICallback callback)
    {
        Instance.doFetchRemoteImage(url, callback);
    }

    void doFetchRemoteImage(string url, FRICallback callback)
    {
        base.StartCoroutine(_doFetchRemoteImage(url, callback));
    }

    /// <summary>
    /// On success the texture is passed to the callback. On failure the error is only logged and
    /// the callback is never called.
    /// </summary>
    IEnumerator _doFetchRemoteImage(string url, FRICallback callback)
    {
        DEBUG.Log("Fetch remote image from url: " + url);

        var www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            DEBUG.Log("Fetch remote image succeed: " + www.texture);

            callback(www.texture);
        }
        else
        {
            DEBUG.Log("Fetch remote image failed: " + www.error);
        }

        www.Dispose();
    }
    #endregion
}
