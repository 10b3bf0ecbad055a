// Stand-in for the messenger the game broadcasts through: each listener of a name hears the value.
using System;
using System.Collections.Generic;

public static class Messenger<T>
{
    static readonly Dictionary<string, Action<T>> listeners = new Dictionary<string, Action<T>>();

    public static void AddListener(string eventType, Action<T> handler)
    {
        Action<T> current;
        listeners.TryGetValue(eventType, out current);
        listeners[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        Action<T> current;
        if (listeners.TryGetValue(eventType, out current))
            listeners[eventType] = current - handler;
    }

    public static void Broadcast(string eventType, T arg)
    {
        Action<T> current;
        if (listeners.TryGetValue(eventType, out current) && current != null)
            current(arg);
    }
}
