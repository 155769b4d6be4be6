using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game events. There is no analytics service here, so each event is written to the log, one line
/// with its name and values.
/// </summary>
public class AnalyticsManager : PersistentLocalSingleton<AnalyticsManager>
{
    public void SendEventHit(string eventName, Dictionary<string, object> values)
    {
        Debug.Log("Analytics " + eventName + ": " + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)));
    }

    /// <summary>
    /// A level's event with its pack, level and stars.
    /// </summary>
    public void levelEvent(string eventName, int stars)
    {
        SendEventHit(eventName, new Dictionary<string, object> {
            { "Pack", DataManager.Instance.currentPack },
            { "Level", DataManager.Instance.currentLevel },
            { "Stars", stars }
        });
    }
}
