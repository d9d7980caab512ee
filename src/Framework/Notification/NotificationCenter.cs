using System;
using System.Collections.Generic;

/// <summary>
/// Delivers notices by name: observers added for a name are called, in the order they were added, with each notice posted under it.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter _instance;

    private readonly Dictionary<string, List<Action<Notice>>> _observers = new Dictionary<string, List<Action<Notice>>>();

    public static NotificationCenter GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NotificationCenter();
        }
        return _instance;
    }

    public void AddObserver(string name, Action<Notice> observer)
    {
        if (name == null || observer == null)
        {
            return;
        }
        List<Action<Notice>> observers;
        if (!_observers.TryGetValue(name, out observers))
        {
            observers = new List<Action<Notice>>();
            _observers.Add(name, observers);
        }
        observers.Add(observer);
    }

    public void RemoveObserver(string name, Action<Notice> observer)
    {
        List<Action<Notice>> observers;
        if (name != null && _observers.TryGetValue(name, out observers))
        {
            observers.Remove(observer);
        }
    }

    public void Notify(string name, object body)
    {
        List<Action<Notice>> observers;
        if (name == null || !_observers.TryGetValue(name, out observers) || observers.Count == 0)
        {
            return;
        }
        // Observers added or removed by an observer take effect from the next notice on.
        var notice = new Notice(name, body);
        foreach (Action<Notice> observer in observers.ToArray())
        {
            observer(notice);
        }
    }
}
