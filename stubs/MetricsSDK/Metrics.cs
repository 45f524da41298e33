// Stand-in for the metrics SDK (UnityMetricsManager, SOLVEDEXMetrics): nothing is sent; each call
// is written to the log so a run shows it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UnityMetricsManager
{
    public static void Init(string gameName)
    {
        Debug.Log("[metrics] init " + gameName);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> data = null)
    {
        string fields = data == null ? "" : string.Join(", ", data.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[metrics] event " + eventName + " {" + fields + "}");
    }
}

public static class SOLVEDEXMetrics
{
    public static void SetUserConsent(bool consent)
    {
        Debug.Log("[metrics] user consent " + consent);
    }
}
