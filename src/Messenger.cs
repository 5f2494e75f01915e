/*
 * Stores one combined delegate per message name. Every AddListener overload goes through
 * OnListenerAdding, which checks the new handler's delegate type against the one already stored
 * and combines the two, so listeners run in the order they were added. Each Broadcast overload
 * looks up the name and invokes the stored delegate only if it has that overload's callback type.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Messages by name: listeners are added for a name and the argument types, and a broadcast calls
/// every listener of that name. Cleanup empties the table.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    static void OnListenerAdding(string eventType, Delegate listener)
    {
        Delegate d;
        // Delegate types must match exactly. A name that holds Callback<int> listeners rejects a
        // Callback<string>, and the exception leaves the table unchanged.
        if (eventTable.TryGetValue(eventType, out d) && d != null && d.GetType() != listener.GetType())
        {
            throw new Exception("Messenger: listeners of " + eventType + " take " + d.GetType().Name + ", not " + listener.GetType().Name);
        }
        eventTable[eventType] = Delegate.Combine(d, listener);
    }

    public static void AddListener(string eventType, Callback handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    static D GetListeners<D>(string eventType) where D : class
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        // as D gives null when the stored type differs. A broadcast with other argument types, or
        // to a name with no listeners, therefore does nothing.
        return d as D;
    }

    public static void Broadcast(string eventType)
    {
        Callback callback = GetListeners<Callback>(eventType);
        if (callback != null)
        {
            callback();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Callback<T> callback = GetListeners<Callback<T>>(eventType);
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Callback<T, U> callback = GetListeners<Callback<T, U>>(eventType);
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
