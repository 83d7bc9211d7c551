/*
 * Turns GameObjects on or off by matching a list of Platform flags against a fixed current flag
 * set. Is returns true when any given flag shares a bit with that set. Awake activates the object
 * on a match, inverted by reverse, and can destroy it when inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Platforms : MonoBehaviour
{
    public bool reverse;

    public bool autoDestory;

    public List<Platform> platforms;

    static Platform Current
    {
        get
        {
            Platform platform = Platform.Android;
            platform |= Platform.TripleMix;
            return platform;
        }
    }

    static public bool Is(params Platform[] platforms)
    {
        bool result = false;

        foreach (var platform in platforms)
        {
            result |= _Is(platform);
        }

        return result;
    }

    static bool _Is(Platform platform)
    {
        return (Current & platform) != 0;
    }

    void Awake()
    {
        // An empty list never matches, so the object ends up inactive unless reverse is set.
        bool active = reverse ? !platforms.Exists(_Is) : platforms.Exists(_Is);

        if (!active)
        {
            DEBUG.LogWarningWithTag("Platforms", string.Format("{0} is not valid on this platform, {1}!", name, autoDestory ? "auto destory" : "set inactive"));
        }

        gameObject.SetActive(active);

        if (autoDestory && !active)
        {
            Destroy(gameObject);
        }
    }
}
