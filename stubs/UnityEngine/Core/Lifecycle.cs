// Stand-in for UnityEngine: the script messages (Awake, OnEnable, Start, Update …), destruction and the live-object registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // The messages of a script type, found by reflection (public or not, inherited) as Unity does.
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

        internal MethodInfo Awake;
        internal MethodInfo OnEnable;
        internal MethodInfo Start;
        internal MethodInfo Update;
        internal MethodInfo LateUpdate;
        internal MethodInfo FixedUpdate;
        internal MethodInfo OnDisable;
        internal MethodInfo OnDestroy;
        internal MethodInfo OnApplicationPause;
        internal MethodInfo OnApplicationQuit;

        internal static Messages For(Type type)
        {
            Messages m;
            if (!s_Cache.TryGetValue(type, out m))
            {
                m = new Messages();
                m.Awake = Find(type, "Awake", null);
                m.OnEnable = Find(type, "OnEnable", null);
                m.Start = Find(type, "Start", null);
                m.Update = Find(type, "Update", null);
                m.LateUpdate = Find(type, "LateUpdate", null);
                m.FixedUpdate = Find(type, "FixedUpdate", null);
                m.OnDisable = Find(type, "OnDisable", null);
                m.OnDestroy = Find(type, "OnDestroy", null);
                m.OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
                m.OnApplicationQuit = Find(type, "OnApplicationQuit", null);
                s_Cache[type] = m;
            }
            return m;
        }

        private static MethodInfo Find(Type type, string name, Type arg)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = mi.GetParameters();
                    if (arg == null ? ps.Length == 0 : (ps.Length == 1 && ps[0].ParameterType == arg))
                    {
                        return mi;
                    }
                }
            }
            return null;
        }

        // A parameterless instance method by name (for Invoke and StartCoroutine(string)).
        internal static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == 0)
                    {
                        return mi;
                    }
                }
            }
            return null;
        }

        internal static object Call(MethodInfo method, object target, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogExceptionInternal(e.InnerException ?? e);
            }
            return null;
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogExceptionInternal(e);
            }
        }
    }

    internal static class Lifecycle
    {
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        // The scripts not started yet, and those with FixedUpdate, Update and LateUpdate (by Phase): a frame goes
        // through these, not through every script of the scene.
        private static readonly List<MonoBehaviour> s_Unstarted = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour>[] s_PhaseScripts = { new List<MonoBehaviour>(), new List<MonoBehaviour>(), new List<MonoBehaviour>() };
        private static readonly List<PendingDestroy> s_Pending = new List<PendingDestroy>();
        private static bool s_Dirty;

        private struct PendingDestroy
        {
            internal Object Target;
            internal float Due;
            internal bool Delayed;
        }

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static List<GameObject> AllGameObjects()
        {
            Compact();
            return new List<GameObject>(s_GameObjects);
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            Compact();
            return new List<MonoBehaviour>(s_Behaviours);
        }

        private static void Compact()
        {
            if (!s_Dirty)
            {
                return;
            }
            s_Dirty = false;
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Unstarted.RemoveAll(b => b.m_Destroyed);
            foreach (List<MonoBehaviour> scripts in s_PhaseScripts)
            {
                scripts.RemoveAll(b => b.m_Destroyed);
            }
        }

        private static int s_Suspended;
        private static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();

        internal static void Suspend()
        {
            s_Suspended++;
        }

        internal static void Resume()
        {
            s_Suspended--;
            if (s_Suspended > 0 || s_Deferred.Count == 0)
            {
                return;
            }
            List<MonoBehaviour> batch = new List<MonoBehaviour>(s_Deferred);
            s_Deferred.Clear();
            foreach (MonoBehaviour mb in batch)
            {
                Apply(mb);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (s_Suspended > 0)
            {
                s_Deferred.Add(mb);
                return;
            }
            Apply(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null)
            {
                Apply(mb);
            }
        }

        // After an activity change of go (SetActive, reparenting, instantiation): bring every script of
        // the subtree to its state (Awake once, OnEnable / OnDisable on change, coroutines stop when inactive).
        internal static void RefreshTree(GameObject go)
        {
            if (go == null || go.m_Destroyed)
            {
                return;
            }
            List<Component> comps = new List<Component>(go.m_Components);
            foreach (Component c in comps)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Apply(mb);
                }
            }
            List<Transform> children = new List<Transform>(go.m_Transform.m_Children);
            foreach (Transform t in children)
            {
                if (t.m_GameObject != null && t.m_Parent == go.m_Transform)
                {
                    RefreshTree(t.m_GameObject);
                }
            }
        }

        private static void Apply(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject == null)
            {
                return;
            }
            bool live = mb.m_GameObject.IsLive;
            if (live && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                s_Unstarted.Add(mb);
                Messages msgs = Messages.For(mb.GetType());
                MethodInfo[] phaseMessages = { msgs.FixedUpdate, msgs.Update, msgs.LateUpdate };
                for (int phase = 0; phase < phaseMessages.Length; phase++)
                {
                    if (phaseMessages[phase] != null)
                    {
                        s_PhaseScripts[phase].Add(mb);
                    }
                }
                Messages.Call(msgs.Awake, mb, null);
                if (mb.m_Destroyed || mb.m_GameObject == null)
                {
                    return;
                }
                live = mb.m_GameObject.IsLive;
            }
            bool shouldLive = live && mb.m_Enabled && mb.m_Awoken;
            if (shouldLive && !mb.m_Live)
            {
                mb.m_Live = true;
                Messages.Call(Messages.For(mb.GetType()).OnEnable, mb, null);
            }
            else if (!shouldLive && mb.m_Live)
            {
                mb.m_Live = false;
                Messages.Call(Messages.For(mb.GetType()).OnDisable, mb, null);
            }
            if (!mb.m_GameObject.IsLive)
            {
                Coroutines.StopAll(mb);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            PendingDestroy p = new PendingDestroy();
            p.Target = obj;
            p.Delayed = delay > 0f;
            p.Due = Time.time + Math.Max(0f, delay);
            s_Pending.Add(p);
            obj.m_DestroyQueued = true;
        }

        // Runs the destructions that are due (the plain ones, and the delayed ones whose time came).
        internal static void ProcessPending(bool includeDelayed)
        {
            if (s_Pending.Count == 0)
            {
                return;
            }
            List<PendingDestroy> due = new List<PendingDestroy>();
            for (int i = 0; i < s_Pending.Count; i++)
            {
                PendingDestroy p = s_Pending[i];
                if (!p.Delayed || (includeDelayed && Time.time >= p.Due))
                {
                    due.Add(p);
                    s_Pending.RemoveAt(i);
                    i--;
                }
            }
            foreach (PendingDestroy p in due)
            {
                if (Object.IsAlive(p.Target))
                {
                    DestroyNow(p.Target);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted: destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                if (c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Messages msgs = Messages.For(mb.GetType());
                if (mb.m_Live)
                {
                    mb.m_Live = false;
                    Messages.Call(msgs.OnDisable, mb, null);
                }
                if (mb.m_Awoken)
                {
                    Messages.Call(msgs.OnDestroy, mb, null);
                }
                Coroutines.StopAll(mb);
                mb.m_Invokes = null;
            }
            c.m_Destroyed = true;
            s_Dirty = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in new List<Component>(g.m_Components))
                {
                    if (!c.m_Destroyed)
                    {
                        DestroyComponent(c);
                    }
                }
            }
            Transform tr = go.m_Transform;
            if (tr.m_Parent != null)
            {
                tr.m_Parent.m_Children.Remove(tr);
                tr.m_Parent = null;
            }
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
            }
            s_Dirty = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform t in go.m_Transform.m_Children)
            {
                if (t.m_GameObject != null && !t.m_GameObject.m_Destroyed)
                {
                    CollectTree(t.m_GameObject, into);
                }
            }
        }

        internal static void RunStarts()
        {
            Compact();
            foreach (MonoBehaviour mb in s_Unstarted.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_Live && !mb.m_Started)
                {
                    mb.m_Started = true;
                    object result = Messages.Call(Messages.For(mb.GetType()).Start, mb, null);
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && !mb.m_Destroyed && mb.m_GameObject.IsLive)
                    {
                        Coroutines.Start(mb, routine, null);
                    }
                }
            }
            s_Unstarted.RemoveAll(b => b.m_Started);
        }

        internal enum Phase
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        /// <summary>
        /// The engine runs the FixedUpdate phase exactly once per frame, whatever the frame's delta
        /// time, unlike Unity, which runs FixedUpdate zero or more times per frame on a fixed time
        /// step.
        /// </summary>
        internal static void RunPhase(Phase phase)
        {
            Compact();
            foreach (MonoBehaviour mb in s_PhaseScripts[(int)phase].ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Live || !mb.m_Started)
                {
                    continue;
                }
                Action call = GetCall(mb, phase);
                if (call != null)
                {
                    Messages.Call(call);
                }
            }
        }

        private static readonly Action s_None = () => { };

        private static Action GetCall(MonoBehaviour mb, Phase phase)
        {
            Action call = phase == Phase.Update ? mb.m_UpdateCall : phase == Phase.LateUpdate ? mb.m_LateUpdateCall : mb.m_FixedUpdateCall;
            if (call == null)
            {
                Messages msgs = Messages.For(mb.GetType());
                MethodInfo mi = phase == Phase.Update ? msgs.Update : phase == Phase.LateUpdate ? msgs.LateUpdate : msgs.FixedUpdate;
                call = mi == null ? s_None : MakeCall(mi, mb);
                if (phase == Phase.Update)
                {
                    mb.m_UpdateCall = call;
                }
                else if (phase == Phase.LateUpdate)
                {
                    mb.m_LateUpdateCall = call;
                }
                else
                {
                    mb.m_FixedUpdateCall = call;
                }
            }
            return ReferenceEquals(call, s_None) ? null : call;
        }

        private static Action MakeCall(MethodInfo mi, MonoBehaviour mb)
        {
            if (mi.ReturnType == typeof(void))
            {
                return (Action)mi.CreateDelegate(typeof(Action), mb);
            }
            return () => mi.Invoke(mb, null);
        }

        internal static void SendApplicationPause(bool paused)
        {
            object[] args = new object[] { paused };
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.m_GameObject.IsLive)
                {
                    Messages.Call(Messages.For(mb.GetType()).OnApplicationPause, mb, args);
                }
            }
        }

        internal static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.m_GameObject.IsLive)
                {
                    Messages.Call(Messages.For(mb.GetType()).OnApplicationQuit, mb, null);
                }
            }
        }

        internal static void DestroyAll()
        {
            s_Pending.Clear();
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.m_Destroyed)
                {
                    DestroyNow(go);
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Unstarted.Clear();
            foreach (List<MonoBehaviour> scripts in s_PhaseScripts)
            {
                scripts.Clear();
            }
            s_Deferred.Clear();
            s_Suspended = 0;
            s_Pending.Clear();
            s_Dirty = false;
        }
    }
}
