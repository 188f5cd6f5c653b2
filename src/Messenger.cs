/*
 * Keeps one multicast delegate per event name: Add combines a handler into it, and Remove takes it
 * out and drops the name once nothing is left. A dispatch calls the delegate only when its type
 * matches the call exactly, so an Action<int> listener is not reached by DispatchEvent with no
 * argument or with a string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name between parts that don't know each other. Dispatching an event that nobody
/// listens to does nothing.
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, Delegate> m_listeners = new Dictionary<string, Delegate>();

    public static void AddListener(string eventName, Action handler) { Add(eventName, handler); }

    public static void AddListener<T>(string eventName, Action<T> handler) { Add(eventName, handler); }

    public static void RemoveListener(string eventName, Action handler) { Remove(eventName, handler); }

    public static void RemoveListener<T>(string eventName, Action<T> handler) { Remove(eventName, handler); }

    public static void DispatchEvent(string eventName)
    {
        Delegate d;
        if (m_listeners.TryGetValue(eventName, out d) && d is Action)
        {
            ((Action)d)();
        }
    }

    public static void DispatchEvent<T>(string eventName, T arg)
    {
        Delegate d;
        if (m_listeners.TryGetValue(eventName, out d) && d is Action<T>)
        {
            ((Action<T>)d)(arg);
        }
    }

    static void Add(string eventName, Delegate handler)
    {
        Delegate d;
        m_listeners.TryGetValue(eventName, out d);
        // Combining with a null d gives the handler alone. A handler of another delegate type
        // under the same name makes Delegate.Combine throw, and a handler added twice runs twice.
        m_listeners[eventName] = Delegate.Combine(d, handler);
    }

    static void Remove(string eventName, Delegate handler)
    {
        Delegate d;
        if (m_listeners.TryGetValue(eventName, out d))
        {
            d = Delegate.Remove(d, handler);
            if (d == null) m_listeners.Remove(eventName); else m_listeners[eventName] = d;
        }
    }
}
