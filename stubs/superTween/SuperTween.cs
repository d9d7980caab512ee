// Stand-in for superTween: float tweens, delayed calls and next-frame calls that advance with the player loop in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace superTween
{
    public class SuperTween
    {
        private sealed class Unit
        {
            public int id;
            public float startValue;
            public float endValue;
            public float duration;
            public float elapsed;
            public Action<float> onUpdate;
            public Action onComplete;
            public bool removed;
        }

        private static SuperTween _instance;

        public static SuperTween Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SuperTween();
                }
                return _instance;
            }
        }

        private readonly List<Unit> _units = new List<Unit>();
        private readonly Dictionary<int, Unit> _byId = new Dictionary<int, Unit>();
        private int _nextId;

        private SuperTween()
        {
            Engine.FrameUpdated += Tick;
        }

        // Moves a value from startValue to endValue over duration seconds, calling onUpdate each frame and onComplete at the end.
        public int To(float startValue, float endValue, float duration, Action<float> onUpdate, Action onComplete)
        {
            return Add(startValue, endValue, duration, onUpdate, onComplete);
        }

        // Calls the action once time seconds have passed (at the earliest on the next frame).
        public int DelayCall(float time, Action action)
        {
            return Add(0f, 0f, time, null, action);
        }

        // Calls the action on the next frame.
        public void NextFrameCall(Action action)
        {
            Add(0f, 0f, 0f, null, action);
        }

        // Stops a tween or delayed call; its callbacks are not called.
        public void Remove(int id)
        {
            Unit unit;
            if (_byId.TryGetValue(id, out unit))
            {
                unit.removed = true;
                _byId.Remove(id);
                _units.Remove(unit);
            }
        }

        private int Add(float startValue, float endValue, float duration, Action<float> onUpdate, Action onComplete)
        {
            _nextId++;
            Unit unit = new Unit
            {
                id = _nextId,
                startValue = startValue,
                endValue = endValue,
                duration = duration,
                onUpdate = onUpdate,
                onComplete = onComplete,
            };
            _units.Add(unit);
            _byId.Add(unit.id, unit);
            return unit.id;
        }

        // Raised by the player loop each frame with the scaled delta time.
        private void Tick(float dt)
        {
            if (_units.Count == 0)
            {
                return;
            }
            // Units added during this frame (by a callback) start on the next one.
            Unit[] snapshot = _units.ToArray();
            foreach (Unit unit in snapshot)
            {
                if (unit.removed)
                {
                    continue;
                }
                unit.elapsed += dt;
                bool done = unit.elapsed >= unit.duration;
                if (unit.onUpdate != null)
                {
                    float t = done || unit.duration <= 0f ? 1f : unit.elapsed / unit.duration;
                    unit.onUpdate(unit.startValue + (unit.endValue - unit.startValue) * t);
                }
                if (done && !unit.removed)
                {
                    unit.removed = true;
                    _byId.Remove(unit.id);
                    _units.Remove(unit);
                    if (unit.onComplete != null)
                    {
                        unit.onComplete();
                    }
                }
            }
        }
    }
}
