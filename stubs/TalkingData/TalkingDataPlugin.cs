// Stand-in for the TalkingData analytics SDK's Unity plugin: sends nothing, records every session and event it is given.
using System.Collections.Generic;
using UnityEngine;

public class TalkingDataPlugin
{
    // One recorded call: Method is the plugin method's name; for SessionStarted, EventId is the app id and Label the channel.
    public class Record
    {
        public string Method;
        public string EventId;
        public string Label;
        public Dictionary<string, object> Parameters;

        public override string ToString()
        {
            return Method + "(" + EventId + ", " + Label + (Parameters != null ? ", " + Parameters.Count + " params" : "") + ")";
        }
    }

    // Stand-in only: what the game sent, in order; cleared by FrameLoop.Reset.
    public static readonly List<Record> records = new List<Record>();
    // Stand-in only: true between SessionStarted and SessionStoped.
    public static bool sessionActive;

    static TalkingDataPlugin()
    {
        FrameLoop.resetting += () => { records.Clear(); sessionActive = false; };
    }

    private static void Add(string method, string eventId, string label, Dictionary<string, object> parameters)
    {
        // The parameters are copied: the game reuses and clears its dictionary after the call.
        records.Add(new Record { Method = method, EventId = eventId, Label = label,
            Parameters = parameters != null ? new Dictionary<string, object>(parameters) : null });
    }

    public static void SessionStarted(string appId, string channelId)
    {
        sessionActive = true;
        Add("SessionStarted", appId, channelId, null);
    }

    public static void SessionStoped()
    {
        sessionActive = false;
        Add("SessionStoped", null, null, null);
    }

    public static void TrackEvent(string eventId)
    {
        Add("TrackEvent", eventId, null, null);
    }

    public static void TrackEventWithLabel(string eventId, string eventLabel)
    {
        Add("TrackEventWithLabel", eventId, eventLabel, null);
    }

    public static void TrackEventWithParameters(string eventId, string eventLabel, Dictionary<string, object> parameters)
    {
        Add("TrackEventWithParameters", eventId, eventLabel, parameters);
    }
}
