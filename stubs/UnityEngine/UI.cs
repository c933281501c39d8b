// Stand-in for the game engine's UI and animation components (Text, InputField, Image, Button,
// Scrollbar, UnityEvent, Animator). They hold state only; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        // Each copy of a button gets its own click event.
        internal override void Reset() { onClick = new UnityEvent(); }
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine
{
    /// <summary>Records the state played and the flags set. A state may carry an animation event that the
    /// scene sets: when its clip ends, the method is called by name on the object's components.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, KeyValuePair<float, string>> events = new Dictionary<string, KeyValuePair<float, string>>();
        readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
        float playedAt;
        bool ended;

        public string state { get; private set; } = "default";

        public void Play(string stateName)
        {
            state = stateName;
            playedAt = Time.time;
            ended = false;
        }

        public void SetBool(string name, bool value) { flags[name] = value; }

        public bool GetBool(string name) { return flags.TryGetValue(name, out var v) && v; }

        public IEnumerable<string> TrueFlags()
        {
            foreach (var f in flags) if (f.Value) yield return f.Key;
        }

        /// <summary>Set by the scene: the clip of stateName lasts length seconds and then calls method.</summary>
        public void AddEvent(string stateName, float length, string method)
        {
            events[stateName] = new KeyValuePair<float, string>(length, method);
            if (!FrameLoop.animators.Contains(this)) FrameLoop.animators.Add(this);
        }

        internal void Tick()
        {
            if (destroyed || ended || !gameObject.activeInHierarchy || !events.TryGetValue(state, out var e) || Time.time - playedAt < e.Key - 0.001f) return;
            ended = true;
            foreach (var b in gameObject.components.ToArray())
            {
                if (b is MonoBehaviour m && !m.destroyed) FrameLoop.Call(m, e.Value);
            }
        }
    }
}
