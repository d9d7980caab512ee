using System;
using System.Collections.Generic;

/// <summary>
/// 顺序执行队列: runs the added actions one at a time (popups after entering the game, auto-chess requests).
/// An action runs at once when the queue is idle; else it waits until the running one calls Over().
/// </summary>
public class QueueAction
{
    private static QueueAction _instance;

    public static QueueAction Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QueueAction();
            }
            return _instance;
        }
    }

    private readonly Queue<Action> _actions = new Queue<Action>();
    /// <summary>
    /// This stays true from the dequeue until Over or CleanOrNext. An action that never calls
    /// either stalls the queue.
    /// </summary>
    private bool _running;

    /// <summary>
    /// Adds an action; it runs now if nothing is running.
    /// </summary>
    public void Add(Action action)
    {
        if (action == null)
        {
            return;
        }
        // The action is queued before Next runs, so an Add made from inside a running action waits
        // its turn.
        _actions.Enqueue(action);
        if (!_running)
        {
            Next();
        }
    }

    /// <summary>
    /// The running action is over: the next one runs.
    /// </summary>
    public void Over()
    {
        _running = false;
        Next();
    }

    /// <summary>
    /// After a failed action: drops every waiting action when clean is set, else goes on with the next one.
    /// </summary>
    public void CleanOrNext(bool clean)
    {
        if (clean)
        {
            // Waiting actions are dropped, and the running one counts as done.
            _actions.Clear();
            _running = false;
            return;
        }
        Over();
    }

    private void Next()
    {
        if (_running || _actions.Count == 0)
        {
            return;
        }
        // _running is set before the call, so an Add made inside the action only enqueues.
        _running = true;
        Action action = _actions.Dequeue();
        try
        {
            action();
        }
        catch (Exception e)
        {
            Log.Error("QueueAction got exception:", e);
            // An action that throws counts as over, so the queue goes on.
            Over();
        }
    }
}
