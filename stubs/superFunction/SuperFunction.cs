// Stand-in for superFunction: a string-event dispatcher keyed on a GameObject; listeners get their own id and the event's arguments.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace superFunction
{
    public class SuperFunction
    {
        public delegate void SuperFunctionCallBack0(int index);
        public delegate void SuperFunctionCallBack1<T>(int index, T arg0);
        public delegate void SuperFunctionCallBackRef1<T>(int index, ref T arg0);
        public delegate void SuperFunctionCallBack2<T, U>(int index, T arg0, U arg1);
        public delegate void SuperFunctionCallBackRef2<T, U>(int index, ref T arg0, U arg1);
        public delegate void SuperFunctionCallBackRef3<T, U, V>(int index, ref T arg0, U arg1, V arg2);

        private sealed class Listener
        {
            public int id;
            public Delegate callBack;
            public bool once;
            public bool removed;
        }

        private static SuperFunction _instance;

        public static SuperFunction Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SuperFunction();
                }
                return _instance;
            }
        }

        // Listeners by target object (by reference: a destroyed object still finds its entry), then by event name, in order of adding.
        private readonly Dictionary<GameObject, Dictionary<string, List<Listener>>> _listeners =
            new Dictionary<GameObject, Dictionary<string, List<Listener>>>(ReferenceEqualityComparer.Instance);

        private int _nextId;

        public void AddEventListener(GameObject target, string eventName, SuperFunctionCallBack0 callBack)
        {
            Add(target, eventName, callBack, false);
        }

        public void AddEventListener<T>(GameObject target, string eventName, SuperFunctionCallBack1<T> callBack)
        {
            Add(target, eventName, callBack, false);
        }

        // The listener may change the argument; the dispatcher's later listeners see the changed value.
        public void AddEventListener<T>(GameObject target, string eventName, SuperFunctionCallBackRef1<T> callBack)
        {
            Add(target, eventName, callBack, false);
        }

        public void AddEventListener<T, U>(GameObject target, string eventName, SuperFunctionCallBack2<T, U> callBack)
        {
            Add(target, eventName, callBack, false);
        }

        // The listener may change the first argument; the dispatcher gets the changed value back.
        public void AddEventListener<T, U>(GameObject target, string eventName, SuperFunctionCallBackRef2<T, U> callBack)
        {
            Add(target, eventName, callBack, false);
        }

        public void AddEventListener<T, U, V>(GameObject target, string eventName, SuperFunctionCallBackRef3<T, U, V> callBack)
        {
            Add(target, eventName, callBack, false);
        }

        public void AddOnceEventListener(GameObject target, string eventName, SuperFunctionCallBack0 callBack)
        {
            Add(target, eventName, callBack, true);
        }

        public void RemoveEventListener(GameObject target, string eventName, SuperFunctionCallBack0 callBack)
        {
            Remove(target, eventName, callBack);
        }

        public void RemoveEventListener<T>(GameObject target, string eventName, SuperFunctionCallBack1<T> callBack)
        {
            Remove(target, eventName, callBack);
        }

        // Every listener of one event on the target.
        public void RemoveEventListener(GameObject target, string eventName)
        {
            Dictionary<string, List<Listener>> byName;
            List<Listener> list;
            if (!ReferenceEquals(target, null) && _listeners.TryGetValue(target, out byName) && byName.TryGetValue(eventName, out list))
            {
                foreach (Listener listener in list)
                {
                    listener.removed = true;
                }
                byName.Remove(eventName);
                if (byName.Count == 0)
                {
                    _listeners.Remove(target);
                }
            }
        }

        // Every listener on the target.
        public void RemoveEventListener(GameObject target)
        {
            Dictionary<string, List<Listener>> byName;
            if (!ReferenceEquals(target, null) && _listeners.TryGetValue(target, out byName))
            {
                foreach (List<Listener> list in byName.Values)
                {
                    foreach (Listener listener in list)
                    {
                        listener.removed = true;
                    }
                }
                _listeners.Remove(target);
            }
        }

        public void DispatchEvent(GameObject target, string eventName)
        {
            Dispatch(target, eventName, new object[0]);
        }

        public void DispatchEvent<T>(GameObject target, string eventName, T arg0)
        {
            Dispatch(target, eventName, new object[] { arg0 });
        }

        public void DispatchEvent<T, U>(GameObject target, string eventName, T arg0, U arg1)
        {
            Dispatch(target, eventName, new object[] { arg0, arg1 });
        }

        // Each listener sees the first argument as the listeners before it left it; so does the caller afterwards.
        public void DispatchEvent<T>(GameObject target, string eventName, ref T arg0)
        {
            object[] args = new object[] { arg0 };
            Dispatch(target, eventName, args);
            arg0 = (T)args[0];
        }

        public void DispatchEvent<T, U>(GameObject target, string eventName, ref T arg0, U arg1)
        {
            object[] args = new object[] { arg0, arg1 };
            Dispatch(target, eventName, args);
            arg0 = (T)args[0];
        }

        public void DispatchEvent<T, U, V>(GameObject target, string eventName, ref T arg0, U arg1, V arg2)
        {
            object[] args = new object[] { arg0, arg1, arg2 };
            Dispatch(target, eventName, args);
            arg0 = (T)args[0];
        }

        private void Add(GameObject target, string eventName, Delegate callBack, bool once)
        {
            if (target == null || callBack == null)
            {
                return;
            }
            DropDestroyedTargets();
            Dictionary<string, List<Listener>> byName;
            if (!_listeners.TryGetValue(target, out byName))
            {
                byName = new Dictionary<string, List<Listener>>();
                _listeners.Add(target, byName);
            }
            List<Listener> list;
            if (!byName.TryGetValue(eventName, out list))
            {
                list = new List<Listener>();
                byName.Add(eventName, list);
            }
            _nextId++;
            list.Add(new Listener { id = _nextId, callBack = callBack, once = once });
        }

        private void Remove(GameObject target, string eventName, Delegate callBack)
        {
            Dictionary<string, List<Listener>> byName;
            List<Listener> list;
            if (ReferenceEquals(target, null) || !_listeners.TryGetValue(target, out byName) || !byName.TryGetValue(eventName, out list))
            {
                return;
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (Equals(list[i].callBack, callBack))
                {
                    list[i].removed = true;
                    list.RemoveAt(i);
                }
            }
            if (list.Count == 0)
            {
                byName.Remove(eventName);
                if (byName.Count == 0)
                {
                    _listeners.Remove(target);
                }
            }
        }

        private void Dispatch(GameObject target, string eventName, object[] args)
        {
            DropDestroyedTargets();
            Dictionary<string, List<Listener>> byName;
            List<Listener> list;
            if (target == null || !_listeners.TryGetValue(target, out byName) || !byName.TryGetValue(eventName, out list))
            {
                return;
            }
            // Listeners added while dispatching wait for the next dispatch; those removed meanwhile are skipped.
            Listener[] snapshot = list.ToArray();
            foreach (Listener listener in snapshot)
            {
                if (listener.removed)
                {
                    continue;
                }
                if (listener.once)
                {
                    listener.removed = true;
                    list.Remove(listener);
                    if (list.Count == 0 && byName.TryGetValue(eventName, out List<Listener> current) && ReferenceEquals(current, list))
                    {
                        byName.Remove(eventName);
                        if (byName.Count == 0)
                        {
                            _listeners.Remove(target);
                        }
                    }
                }
                Invoke(listener, args);
            }
        }

        // Calls the listener with its id and the event's arguments; arguments it takes by reference are written back into args.
        private static void Invoke(Listener listener, object[] args)
        {
            SuperFunctionCallBack0 callBack0 = listener.callBack as SuperFunctionCallBack0;
            if (callBack0 != null)
            {
                callBack0(listener.id);
                return;
            }
            ParameterInfo[] parameters = listener.callBack.Method.GetParameters();
            object[] callArgs = new object[parameters.Length];
            callArgs[0] = listener.id;
            for (int i = 1; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (type.IsByRef)
                {
                    type = type.GetElementType();
                }
                object value = i - 1 < args.Length ? args[i - 1] : null;
                if (value == null)
                {
                    callArgs[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                else if (type.IsInstanceOfType(value))
                {
                    callArgs[i] = value;
                }
                else
                {
                    Debug.LogWarning("SuperFunction: listener " + listener.callBack.Method.Name + " expects " + type.Name
                        + " but the event carries " + value.GetType().Name + "; not called.");
                    return;
                }
            }
            try
            {
                listener.callBack.DynamicInvoke(callArgs);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            for (int i = 1; i < parameters.Length && i - 1 < args.Length; i++)
            {
                if (parameters[i].ParameterType.IsByRef)
                {
                    args[i - 1] = callArgs[i];
                }
            }
        }

        private void DropDestroyedTargets()
        {
            List<GameObject> dead = null;
            foreach (GameObject target in _listeners.Keys)
            {
                if (target == null)
                {
                    if (dead == null)
                    {
                        dead = new List<GameObject>();
                    }
                    dead.Add(target);
                }
            }
            if (dead != null)
            {
                foreach (GameObject target in dead)
                {
                    RemoveEventListener(target);
                }
            }
        }
    }
}
