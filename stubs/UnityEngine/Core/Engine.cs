// Stand-in for UnityEngine: the player loop, driven by the host one frame at a time (stand-in only), and Time.
using System;

namespace UnityEngine
{
    // Stand-in only: the host (example, tests) runs the engine through this class. Time moves only by RunFrame.
    public static class Engine
    {
        // Raised once per frame, after Update, the coroutines and the Invoke timers and before LateUpdate,
        // with the scaled delta time.
        public static event Action<float> FrameUpdated;

        // One frame of deltaTime real seconds: Time advances (scaled by Time.timeScale), pending destroys,
        // Start, FixedUpdate, Update, Invoke timers, coroutines, FrameUpdated, LateUpdate, end-of-frame
        // coroutines, then the destroys of this frame.
        public static void RunFrame(float deltaTime)
        {
            if (deltaTime < 0f)
            {
                deltaTime = 0f;
            }
            Time.Advance(deltaTime);
            Lifecycle.ProcessPending(false);
            Lifecycle.RunStarts();
            Lifecycle.RunPhase(Lifecycle.Phase.FixedUpdate);
            Lifecycle.RunPhase(Lifecycle.Phase.Update);
            Invokes.Run();
            Coroutines.Run(false);
            Action<float> handlers = FrameUpdated;
            if (handlers != null)
            {
                try
                {
                    handlers(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogExceptionInternal(e);
                }
            }
            Lifecycle.RunPhase(Lifecycle.Phase.LateUpdate);
            Coroutines.Run(true);
            Lifecycle.ProcessPending(true);
        }

        // A blank placeholder of the asked type, as Resources.Load gives for a missing asset: for
        // GameObject (or Object) a placeholder prefab asset named name; for a component type the
        // placeholder prefab's component of that type; for other engine objects (Sprite, Material,
        // ScriptableObject …) a blank instance. Instantiate a prefab to put it in the scene.
        // The host names the scripts its prefabs do not carry: a blank prefab then answers GetComponent with none.
        public static void PrefabsLack(Type script)
        {
            Placeholders.NotOnPrefabs.Add(script);
        }

        public static Object CreatePlaceholder(Type type, string name)
        {
            return Placeholders.CreateBlankAsset(type, name);
        }

        // Sends OnApplicationPause(paused) to the scripts of the active objects.
        public static void Pause(bool paused)
        {
            Lifecycle.SendApplicationPause(paused);
        }

        // Sends OnApplicationQuit to the scripts of the active objects.
        public static void Quit()
        {
            Lifecycle.SendApplicationQuit();
        }

        // Destroys every object (OnDisable / OnDestroy run), stops coroutines and timers, forgets loaded
        // resources and resets Time: a fresh engine for the next test.
        public static void Reset()
        {
            Lifecycle.DestroyAll();
            Coroutines.Reset();
            Invokes.Reset();
            Resources.ClearCache();
            Time.ResetClock();
        }
    }

    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale must be positive or zero.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            s_TimeScale = 1f;
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
