// Part of the stand-in for the Unity engine: legacy Animation with clips and states (times only; nothing moves).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable here so the host can make clips.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        /// <summary>True while playing.</summary>
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
    }

    /// <summary>Playing states advance by speed*deltaTime each frame; a non-looping state that passes its end
    /// (or 0 backwards) stops and its time goes back to 0.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> _states = new List<AnimationState>();
        bool _live, _autoPending;
        /// <summary>The default clip (the first added unless set).</summary>
        public AnimationClip clip { get; set; }
        /// <summary>Plays the default clip whenever the component becomes active and enabled (or, for a component
        /// given its clips later, in its first frame).</summary>
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState(clip, newName));
            if (this.clip == null) this.clip = clip;
        }
        public AnimationState this[string name] => _states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => _states.ToArray().GetEnumerator();

        public bool isPlaying => _states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled ?? false;

        /// <summary>Stops the other states and plays this one from its current time.</summary>
        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null || !isActiveAndEnabled) return false;
            foreach (AnimationState s in _states) if (s != st && s.enabled) { s.enabled = false; s.time = 0; }
            st.enabled = true;
            return true;
        }
        public bool Play()
        {
            AnimationState st = _states.FirstOrDefault(s => s.clip == clip);
            return st != null && Play(st.name);
        }

        internal void Tick(float dt)
        {
            if (_autoPending && clip != null) { _autoPending = false; Play(); }
            foreach (AnimationState s in _states.ToArray())
            {
                if (!s.enabled) continue;
                s.time += s.speed * dt;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (w == WrapMode.Loop && s.length > 0) s.time = Mathf.Repeat(s.time, s.length);
                else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
                else if ((s.speed > 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0))
                {
                    s.enabled = false;
                    s.time = 0;
                }
            }
        }

        internal override void RefreshEngine()
        {
            bool now = isActiveAndEnabled && gameObject.inScene;
            if (now && !_live)
            {
                _live = true;
                _autoPending = playAutomatically && !(clip != null && Play());
            }
            if (!now) _live = _autoPending = false;
        }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Animation a = (Animation)src;
            foreach (AnimationState s in a._states) AddClip(s.clip, s.name);
            clip = a.clip;
            playAutomatically = a.playAutomatically;
            wrapMode = a.wrapMode;
        }
    }
}
