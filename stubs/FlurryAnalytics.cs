// Stand-in for the third-party analytics service: events are printed, nothing is sent.
using UnityEngine;

public class SingletonCrossSceneAutoCreate<T> where T : class, new()
{
    static T instance;

    public static T Instance
    {
        get { return instance ?? (instance = new T()); }
    }
}

namespace TORVONO
{
    public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
    {
        public void LogEvent(string eventName)
        {
            Engine.Print("[Analytics] " + eventName);
        }
    }
}
