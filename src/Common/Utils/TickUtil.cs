using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls the registered actions once every real-time second (not scaled by Time.timeScale) on the player
/// loop, until they are stopped. An action is registered once however often it is added.
/// </summary>
public static class TickUtil
{
    private static readonly List<Action> _actions = new List<Action>();
    private static readonly List<long> _ids = new List<long>();
    private static long _nextId = 1;
    private static readonly List<Action> _running = new List<Action>();
    private static Runner _runner;
    private static float _elapsed;
    private static int _lastFrame;

    /// <summary>
    /// Registers action; returns its registration's id (never 0), the same while it stays registered.
    /// </summary>
    public static long TickPerSecond(Action action)
    {
        if (action == null)
        {
            return 0L;
        }
        CheckEngineReset();
        if (_runner == null)
        {
            _runner = new GameObject("TickUtil").AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(_runner.gameObject);
        }
        if (_actions.Count == 0)
        {
            // The count starts again when the first action arrives after none, so its first call
            // comes a full second later.
            _elapsed = 0f;
        }
        int index = _actions.IndexOf(action);
        if (index >= 0)
        {
            // Adding an action again keeps its place and id.
            return _ids[index];
        }
        _actions.Add(action);
        _ids.Add(_nextId);
        return _nextId++;
    }

    public static void StopPerSecondTick(Action action)
    {
        if (action == null)
        {
            return;
        }
        int index;
        // This removes every entry for the action, including duplicates.
        while ((index = _actions.IndexOf(action)) >= 0)
        {
            _actions.RemoveAt(index);
            _ids.RemoveAt(index);
        }
    }

    // Engine.Reset starts the frame count again: the ticks of the old scene go with it.
    private static void CheckEngineReset()
    {
        // A lower frame count than last time means the engine was reset.
        if (Time.frameCount < _lastFrame)
        {
            _actions.Clear();
            _ids.Clear();
        }
        _lastFrame = Time.frameCount;
    }

    private static void OnFrame(float deltaTime)
    {
        CheckEngineReset();
        if (_actions.Count == 0)
        {
            return;
        }
        // Real time is used, so ticks continue while Time.timeScale is 0.
        _elapsed += Time.unscaledDeltaTime;
        // After a long frame, the loop catches up one call per whole second. E.g. a 2.5 s frame
        // gives two ticks and leaves 0.5 s.
        while (_elapsed >= 1f && _actions.Count > 0)
        {
            _elapsed -= 1f;
            _running.Clear();
            // This snapshot lets actions add or stop ticks while they run.
            _running.AddRange(_actions);
            foreach (Action action in _running)
            {
                // an action stopped by an earlier one in this tick is not called
                if (!_actions.Contains(action))
                {
                    continue;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
        _running.Clear();
    }

    // Calls OnFrame once a frame from a hidden object of the scene.
    private class Runner : MonoBehaviour
    {
        private void Update()
        {
            OnFrame(Time.deltaTime);
        }
    }
}
