/*
 * Reads an operator code once from a Java class through the Android bridge.
 */
using UnityEngine;
using System;

public static class TTUtils
{
    static public Operator IMSI { get { return imsi; } }

    static Operator imsi;

    /// <summary>
    /// Runs on first access to IMSI. If the Java call fails, as off-device, the error is logged and
    /// imsi keeps the enum's zero value.
    /// </summary>
    static TTUtils()
    {
        #region Android API
        try
        {
            AndroidJavaObject player = new AndroidJavaObject("com.belranex.unity.TTUtils");

            imsi = (Operator)player.CallStatic<int>("IMSIValue");
        }
        catch (Exception e)
        {
            DEBUG.LogErrorWithTag("TTUtils", e.ToString());
        }
        #endregion
    }
}
