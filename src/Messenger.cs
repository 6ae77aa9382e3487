using System;
using System.Collections.Generic;

/// <summary>
/// The game's string-keyed event bus: pop-ups, unlocks and page flow talk through it.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Action> m_listeners = new Dictionary<string, Action>();

    public static void AddListener(string eventType, Action handler)
    {
        m_listeners.TryGetValue(eventType, out var handlers);
        m_listeners[eventType] = handlers + handler;
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        if (m_listeners.TryGetValue(eventType, out var handlers))
        {
            handlers -= handler;
            if (handlers == null)
            {
                m_listeners.Remove(eventType);
            }
            else
            {
                m_listeners[eventType] = handlers;
            }
        }
    }

    /// <summary>
    /// Calls the listeners registered when the dispatch starts; one added or removed meanwhile
    /// counts from the next dispatch on. An event nobody listens to does nothing.
    /// </summary>
    public static void DispatchEvent(string eventType)
    {
        if (m_listeners.TryGetValue(eventType, out var handlers))
        {
            handlers();
        }
    }

    // Nothing listens with a payload, so the typed events reach the plain listeners of that name.
    public static void DispatchEvent<T>(string eventType, T arg)
    {
        DispatchEvent(eventType);
    }

    public static void DispatchEvent<T, U>(string eventType, T arg1, U arg2)
    {
        DispatchEvent(eventType);
    }
}
