using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's global host: Mono runs the coroutines of the code that is no MonoBehaviour, and a bus of string
/// events ("EVENT_ENTER_FOREGROUND", "HEADER_VIEW_CLOSE", "MEMBERSHIP_SYNC" …) calls the listeners of an event
/// when it is dispatched.
/// </summary>
public static class Game
{
    private class Listener
    {
        public int id;
        public Delegate handler;
        public bool removed;
    }

    private static readonly Dictionary<string, List<Listener>> _listeners = new Dictionary<string, List<Listener>>();
    private static int _nextId;

    /// <summary>
    /// The MonoBehaviour that runs the coroutines (APIGame's).
    /// </summary>
    public static MonoBehaviour Mono
    {
        get { return APIGame.Instance(); }
    }

    /// <summary>
    /// Listens to the event; the id returned removes the listener.
    /// </summary>
    public static int AddEventListener(string eventName, Action handler)
    {
        return Add(eventName, handler);
    }

    /// <summary>
    /// Listens to the event and gets its data.
    /// </summary>
    public static int AddEventListener<T>(string eventName, Action<T> handler)
    {
        return Add(eventName, handler);
    }

    public static void RemoveEventListener(int id)
    {
        foreach (var list in _listeners.Values)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].id == id)
                {
                    list[i].removed = true;
                    list.RemoveAt(i);
                    return;
                }
            }
        }
    }

    public static void RemoveEventListener(string eventName, Action handler)
    {
        List<Listener> list;
        if (eventName == null || !_listeners.TryGetValue(eventName, out list))
        {
            return;
        }
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (Equals(list[i].handler, handler))
            {
                list[i].removed = true;
                list.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Calls every listener of the event, in the order they were added, with the data.
    /// </summary>
    public static void DispatchEvent(string eventName, object data = null)
    {
        List<Listener> list;
        if (eventName == null || !_listeners.TryGetValue(eventName, out list) || list.Count == 0)
        {
            return;
        }
        foreach (var listener in list.ToArray())
        {
            if (listener.removed)
            {
                continue;
            }
            try
            {
                Invoke(listener.handler, data);
            }
            catch (Exception e)
            {
                Log.Error("Game.DispatchEvent", eventName, "got exception:", e);
            }
        }
    }

    private static int Add(string eventName, Delegate handler)
    {
        List<Listener> list;
        if (!_listeners.TryGetValue(eventName, out list))
        {
            list = new List<Listener>();
            _listeners[eventName] = list;
        }
        var listener = new Listener { id = ++_nextId, handler = handler };
        list.Add(listener);
        return listener.id;
    }

    private static void Invoke(Delegate handler, object data)
    {
        var action = handler as Action;
        if (action != null)
        {
            action();
            return;
        }
        var type = handler.GetType().GetGenericArguments()[0];
        if (data != null && !type.IsInstanceOfType(data))
        {
            Log.Warn("Game event data", data.GetType(), "is no", type);
            data = null;
        }
        if (data == null && type.IsValueType)
        {
            data = Activator.CreateInstance(type);
        }
        handler.DynamicInvoke(data);
    }
}
