/*
 * Estimates the true current UTC time from the Date header of web responses, so the game need not
 * trust the device clock. The first successful response stores that header time together with the
 * local UTC time at receipt, and UtcNow adds their difference to the live local clock. Run passes
 * callers to the single instance; Request answers at once when an offset is cached, in local or
 * editor mode, or with no network, and otherwise queues the callback and starts three parallel
 * requests plus a five-second timeout. The tick counter tracks requests in flight and decides when
 * queued callbacks are flushed.
 */
using UnityEngine;
using System;
using System.Collections;

public class NetworkTime : MonoBehaviour
{
    public bool UseLocalTime;

    static NetworkTime instance;

    /// <summary>
    /// Server time and local UTC time captured together; they are either both set or both null.
    /// </summary>
    static DateTime? internetTime;

    static DateTime? localTime;

    /// <summary>
    /// Null until an offset exists. For example, server 12:00:10 and local 12:00:00 give a 10
    /// second difference, so a later local 12:05:00 returns 12:05:10.
    /// </summary>
    static public DateTime? UtcNow
    {
        get
        {
            if (internetTime != null && localTime != null)
            {
                TimeSpan diff = internetTime.Value - localTime.Value;
                return DateTime.UtcNow.Add(diff);
            }

            return null;
        }
    }

    NetworkTimeAction onCallback;

    int tick;

    /// <summary>
    /// A duplicate component removes itself but still calls Run, which always reaches the first
    /// instance.
    /// </summary>
    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        Run((datetime) => { });
    }

    void OnApplicationPause(bool pause)
    {
        onApplicationPause(pause);
    }

    /// <summary>
    /// Pausing clears the offset and counter so the time is fetched again on resume, since the
    /// device clock may change while paused.
    /// </summary>
    void onApplicationPause(bool pause)
    {
        if (pause)
        {
            tick = 0;
            internetTime = null;
            localTime = null;
        }
        else
        {
            Run((datetime) => { });
        }
    }

    /// <summary>
    /// True after 24 hours or more, or when the day-of-month differs, so 23:50 followed by 00:10
    /// the next day counts even though Days is 0. Returns false while UtcNow is null.
    /// </summary>
    static public bool IsNewDay(DateTime original)
    {
        return UtcNow != null && ((UtcNow.Value - original).Days >= 1 || !(UtcNow.Value.Day == original.Day));
    }

    static public void Run(NetworkTimeAction onComplete)
    {
        if (instance)
        {
            instance.Request(onComplete);
        }
        else
        {
            DEBUG.LogErrorWithTag("NetworkTime", "Uninstanced!");
        }
    }

    void Request(NetworkTimeAction onComplete)
    {
        // A cached offset is reused and no request is made.
        if (UtcNow != null)
        {
            DEBUG.LogWithTag("NetworkTime", string.Format("[{1}] Internet time: {0}", internetTime != null ? internetTime.Value.ToString() : "null", UseLocalTime ? "L" : "I"));

            onComplete(UtcNow);

            return;
        }

        // Local or editor mode stores equal times, so the difference is zero and UtcNow matches
        // the device clock.
        if (UseLocalTime || Application.isEditor)
        {
            DEBUG.LogWithTag("NetworkTime", string.Format("{0}.", UseLocalTime ? "Use local time" : "Application is editor"));

            internetTime = DateTime.UtcNow;
            localTime = DateTime.UtcNow;

            onComplete(UtcNow);

            return;
        }

        // With no network the callback still runs, receiving null.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DEBUG.LogWithTag("NetworkTime", "Network not reachable.");

            internetTime = null;
            localTime = null;

            onComplete(UtcNow);

            return;
        }

        // Callbacks queue here while requests are pending and are flushed together by OnCallback.
        onCallback += onComplete;

        // A new batch starts only when no request is in flight; later callers just join the queue.
        if (tick <= 0)
        {
            tick = 0;

            internetTime = null;
            localTime = null;

            StartCoroutine(timeout());

            StartCoroutine(request("http://www.wwp.greenwichmeantime.com/"));
            StartCoroutine(request("http://www.google.com"));
            StartCoroutine(request("http://www.baidu.com"));
        }
    }

    IEnumerator request(string url)
    {
        try
        {
            // Counts this request as in flight until the response arrives.
            tick++;

            var www = new WWW(url);

            yield return www;

            tick--;

            if (www.isDone && www.error == null)
            {
                string date;

                if (www.responseHeaders.TryGetValue("DATE", out date))
                {
                    DateTime internetNow = Convert.ToDateTime(date).ToUniversalTime();
                    DateTime localNow = DateTime.UtcNow;

                    DEBUG.LogWithTag("NetworkTime", string.Format("[I: {0}][L: {1}][{2}]", internetNow, localNow, url));

                    // Only the first successful response sets the offset; later ones are only
                    // logged.
                    if (internetTime == null)
                    {
                        internetTime = internetNow;
                        localTime = localNow;

                        OnCallback();
                    }
                }
            }
        }
        finally
        {
            // When the last request finishes, queued callbacks run even if every request failed,
            // passing null in that case.
            if (tick == 0)
                OnCallback();
        }
    }

    IEnumerator timeout()
    {
        try
        {
            // After five seconds any pending requests are stopped and the counter is zeroed so the
            // queue is flushed with whatever time is known.
            yield return new WaitForSeconds(5);

            if (tick > 0)
            {
                StopAllCoroutines();

                tick = 0;
            }
        }
        finally
        {
            if (tick == 0)
                OnCallback();
        }
    }

    /// <summary>
    /// Calls each queued handler once with the current UtcNow, logs its exception instead of
    /// rethrowing, and removes it so a second flush does not repeat it.
    /// </summary>
    void OnCallback()
    {
        if (onCallback == null)
            return;

        var handlers = onCallback.GetInvocationList();

        int length = handlers.Length;

        if (length > 0)
        {
            DEBUG.LogWithTag("NetworkTime", string.Format("Internet time: {0}", internetTime != null ? internetTime.Value.ToString() : "null"));

            foreach (NetworkTimeAction handler in handlers)
            {
                try
                {
                    handler(UtcNow);
                }
                catch (Exception e)
                {
                    DEBUG.LogErrorWithTag("NetworkTime", e);
                }
                finally
                {
                    onCallback -= handler;
                }
            }
        }
    }
}
