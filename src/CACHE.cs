/*
 * Keeps a process-wide set of flags. DoCache returns true only when it adds a flag that was
 * absent, and UndoCache clears the flag so DoCache can succeed again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CACHE
{
    public static List<CACHE_ENUM> LIST = new List<CACHE_ENUM>();

    public static bool DoCache(CACHE_ENUM idx)
    {
        if (!LIST.Contains(idx))
        {
            LIST.Add(idx);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void UndoCache(CACHE_ENUM idx)
    {
        LIST.Remove(idx);
    }
}
