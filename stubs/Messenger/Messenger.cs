// Stand-in for the Messenger script (events by name to Callback listeners), written from this game's callers.
using System;
using System.Collections.Generic;

public static class Messenger
{
    private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }

    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }

    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }

    // Calls every listener of the event; an event nobody listens to is dropped.
    public static void Broadcast(string eventType)
    {
        Callback callback = Listeners<Callback>(eventType);
        if (callback != null)
        {
            callback();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Callback<T> callback = Listeners<Callback<T>>(eventType);
        if (callback != null)
        {
            callback(arg1);
        }
    }

    private static void Add(string eventType, Delegate handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        Check(eventType, current, handler.GetType());
        eventTable[eventType] = Delegate.Combine(current, handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        Delegate current;
        // An unknown event is skipped silently here, whereas the Messenger script throws on
        // removing from it.
        if (!eventTable.TryGetValue(eventType, out current))
        {
            return;
        }
        Check(eventType, current, handler.GetType());
        current = Delegate.Remove(current, handler);
        if (current == null)
        {
            eventTable.Remove(eventType);
        }
        else
        {
            eventTable[eventType] = current;
        }
    }

    private static D Listeners<D>(string eventType) where D : Delegate
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
        {
            return null;
        }
        Check(eventType, current, typeof(D));
        return (D)current;
    }

    /// <summary>
    /// A mismatch throws InvalidOperationException here; the Messenger script throws its own
    /// listener or broadcast exception types instead.
    /// </summary>
    private static void Check(string eventType, Delegate current, Type wanted)
    {
        if (current != null && current.GetType() != wanted)
        {
            throw new InvalidOperationException("Messenger: event \"" + eventType + "\" has listeners of type " + current.GetType() + ", not " + wanted);
        }
    }
}
