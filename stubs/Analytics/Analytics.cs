// Stand-in for the analytics services (the NDData SDK, ZalvaNex and VellaVel): NDData's and VellaVel's events are
// kept in memory in the order they were recorded instead of being uploaded; ZalvaNex's are let go.
using System;
using System.Collections.Generic;

namespace RalvoRo
{
    public static class NDDataHelper
    {
        public enum ENV_TYPE
        {
            PRODUCT,
            PRESRIPT
        }

        public static readonly List<string> Events = new List<string>();
        public static string AppId { get; private set; }
        public static string Channel { get; private set; }

        public static void InitNDDataSDK(string appId, string dllDir, string version, string product, ENV_TYPE env) => AppId = appId + "@" + env;
        public static void RecordTime() => Events.Add("time:" + DateTime.Now.ToString("o"));
        public static void SetDebug(bool debug) { }
        public static void AddChannel(string channel) => Channel = channel;
        public static void AddEvent(string eventId) => Events.Add(eventId);
    }

    public static class ZalvaNexHelper
    {
        public static void AddEvent(string eventId, string value) { }
        public static string GetTime() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public static void ReleaseZalvaNexSDK() { }
    }

    public static class VellaVel
    {
        public static readonly List<string> Events = new List<string>();

        public static void AddEvent(string eventId) => Events.Add(eventId);
        public static void AddEvent(string eventId, string value) => Events.Add(eventId + "=" + value);
    }
}
