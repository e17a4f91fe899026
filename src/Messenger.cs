using System;
using System.Collections.Generic;

/// <summary>
/// Event bus keyed by event name, such as "event_popup" and "event_unlock_content".
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> m_events = new Dictionary<string, Action>();

    public static void AddListener(string eventType, Action handler)
    {
        Action listeners;
        m_events.TryGetValue(eventType, out listeners);
        m_events[eventType] = listeners + handler;
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Action listeners;
        if (m_events.TryGetValue(eventType, out listeners))
            m_events[eventType] = listeners - handler;
    }

    /// <summary>
    /// An event with no listener does nothing.
    /// </summary>
    public static void DispatchEvent(string eventType)
    {
        Action listeners;
        if (m_events.TryGetValue(eventType, out listeners) && listeners != null)
            listeners();
    }
}
