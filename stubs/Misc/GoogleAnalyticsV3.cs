// Stand-in for the Google Analytics V3 Unity plugin: the scene's instance prints events.
using System;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    void Awake() => instance = this;

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Console.Out.WriteLine("[analytics] " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
}
