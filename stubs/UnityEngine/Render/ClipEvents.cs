// Stand-in for UnityEngine: the event keys of animation clips; a blank clip (the art is absent) has those that Resources/clip_events.txt lists for its name, raised when its state has played through.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ClipEvents
    {
        private sealed class Pending
        {
            internal Behaviour Host;
            internal string[] Events;
            internal float Due;
            internal Func<bool> StillPlaying;
        }

        private static Dictionary<string, string[]> s_Events;
        private static readonly List<Pending> s_Pending = new List<Pending>();

        static ClipEvents()
        {
            Engine.FrameUpdated += Raise;
        }

        // The state (or clip) of that name began to play on host; its events come at its end, length seconds on, if it
        // is still playing then.
        internal static void Played(Behaviour host, string state, float length, Func<bool> stillPlaying)
        {
            string[] events;
            if (state != null && Events().TryGetValue(state, out events))
            {
                s_Pending.Add(new Pending { Host = host, Events = events, Due = Time.time + length, StillPlaying = stillPlaying });
            }
        }

        // One line a clip: its name, then its events in order; '#' starts a comment line.
        private static Dictionary<string, string[]> Events()
        {
            if (s_Events == null)
            {
                s_Events = new Dictionary<string, string[]>();
                TextAsset asset = Resources.Load<TextAsset>("clip_events");
                string[] lines = asset == null ? new string[0] : asset.text.Split('\n');
                foreach (string line in lines)
                {
                    string[] words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length > 1 && !words[0].StartsWith("#", StringComparison.Ordinal))
                    {
                        s_Events[words[0]] = new ArraySegment<string>(words, 1, words.Length - 1).ToArray();
                    }
                }
            }
            return s_Events;
        }

        // The events whose time came, of states still playing on live, enabled hosts.
        private static void Raise(float deltaTime)
        {
            List<Pending> due = s_Pending.FindAll(p => p.Due <= Time.time);
            s_Pending.RemoveAll(p => p.Due <= Time.time);
            foreach (Pending p in due)
            {
                if (Object.IsAlive(p.Host) && p.Host.isActiveAndEnabled && p.StillPlaying())
                {
                    foreach (string name in p.Events)
                    {
                        Messages.Call(() => Send(p.Host.gameObject, name));
                    }
                }
            }
        }

        // As Unity calls a key's function on the scripts of the animated object; an event none of them takes is
        // dispatched through superFunction on the object, as the event forwarder of the game's prefabs does.
        private static void Send(GameObject go, string name)
        {
            bool taken = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MethodInfo method = c is MonoBehaviour ? Messages.FindMethod(c.GetType(), name) : null;
                if (method != null)
                {
                    taken = true;
                    Messages.Call(method, c, null);
                }
            }
            if (!taken)
            {
                superFunction.SuperFunction.Instance.DispatchEvent(go, name);
            }
        }
    }
}
