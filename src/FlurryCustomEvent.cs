/*
 * Logs the event name set in the inspector through FlurryAnalytics whenever CustomEvent runs.
 */
using UnityEngine;
using TORVONO;

public class FlurryCustomEvent : MonoBehaviour {
    public string eventName;

    void CustomEvent() {
        FlurryAnalytics.Instance.LogEvent(this.eventName);
    }
}
