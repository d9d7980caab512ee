/*
 * Runs actions on thread-pool tasks and hands actions to the Unity main thread, where one object,
 * created on first use and kept across scene loads, drains the shared queue each Update;
 * exceptions on either side are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Runs work on a background thread (RunAsync) and hands actions back to the main thread (QueueOnMainThread),
/// where they run in the next Update of a hidden object.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _instance;
    private static readonly List<Action> _queue = new List<Action>();
    private readonly List<Action> _running = new List<Action>();

    public static void RunAsync(Action action)
    {
        Initialize();
        System.Threading.Tasks.Task.Run(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        });
    }

    public static void QueueOnMainThread(Action action)
    {
        Initialize();
        lock (_queue)
        {
            _queue.Add(action);
        }
    }

    private static void Initialize()
    {
        if (_instance == null)
        {
            // Unity only allows creating a GameObject on the main thread, so the first call into
            // this class must come from there.
            _instance = new GameObject("Loom").AddComponent<Loom>();
            UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
        }
    }

    private void Update()
    {
        lock (_queue)
        {
            // Moving the batch out under the lock means actions queued meanwhile, even by these
            // actions, wait for the next Update without blocking callers.
            _running.AddRange(_queue);
            _queue.Clear();
        }
        foreach (Action action in _running)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        _running.Clear();
    }
}
