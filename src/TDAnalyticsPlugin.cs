/*
 * Static wrappers over TalkingDataPlugin's session and event calls. StartSession fills
 * PaymentRange with seven bucket labels keyed 0 to 6, then starts the session with the stored app
 * ID and a fixed channel string. The single-parameter helper reuses one shared dictionary and
 * clears it on each call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TDAnalyticsPlugin : TalkingDataPlugin
{

    public static string TDProfile = "TalkingDataFile";
	
    public static Dictionary< int , string > PaymentRange = new Dictionary<int, string>();
    private static string TDID = "YOUR_TALKINGDATA_APP_ID";
    private static Dictionary< string , object > param = new Dictionary<string, object>(); 
    /// <summary>
    /// 开始session
    /// </summary>
    public static void StartSession ()
    {
        // The count check stops repeated StartSession calls from refilling the table, where
        // Dictionary.Add would throw on the existing keys.
        if(PaymentRange.Count<=0)
        {
            PaymentRange.Add (0,"0-5");
            PaymentRange.Add (1,"6-10");
            PaymentRange.Add (2,"11-15");
            PaymentRange.Add (3,"16-20");
            PaymentRange.Add (4,"21-25");
            PaymentRange.Add (5,"26-30");
            PaymentRange.Add (6,"30+");
        }

        SessionStarted (TDID , "TELECOM");
    }

    /// <summary>
    /// 结束session
    /// </summary>
    public static void StopSession ()
    {
        SessionStoped ();
    }


    public static void TrackingEvent (string eventID)
    {
        TrackEvent (eventID);
    }

    public static void TrackingEventWithLabel (string eventID, string eventLabel)
    {
        TrackEventWithLabel (eventID, eventLabel);
    }


    public static void TrackingEventWithSingleParam (string eventID, string eventLabel, string key,string value)
    {
        param.Clear ();
        // Dictionary.Add throws if key is null.
        param.Add (key , value);
        TrackEventWithParameters (eventID, eventLabel, param);
    }

    public static void TrackingEventWithMultiParam (string eventID, string eventLabel, Dictionary<string, object> parameters)
    {
        TrackEventWithParameters (eventID, eventLabel, parameters);
    }
}
