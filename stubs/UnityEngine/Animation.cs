// Stand-in for UnityEngine.Animation, AnimationClip, AnimationState, AnimationCurve and Keyframe (Unity 5 engine, absent here): clips play by name over their length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    [Serializable]
    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal bool m_Playing;

        AnimationState() { }
        internal AnimationState(AnimationClip clip, string name) { m_Clip = clip; this.name = name; }

        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
    }

    public sealed class Animation : Behaviour
    {
        static readonly List<Animation> s_Live = new List<Animation>();

        static Animation()
        {
            Engine.FrameStarted += () =>
            {
                foreach (Animation a in s_Live.ToArray())
                {
                    if (a.m_Destroyed) s_Live.Remove(a);
                    else if (a.enabled && a.gameObject.activeInHierarchy) a.Advance(Time.deltaTime);
                }
            };
        }

        List<AnimationState> m_States = new List<AnimationState>();
        List<string> m_Queue = new List<string>();
        bool m_AutoPending;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }

        public bool isPlaying { get { return m_States.Exists(s => s.m_Playing); } }

        void Awake() { s_Live.Add(this); }
        void OnEnable() { m_AutoPending = true; }

        // A clip given by the host (or the inspector) under a name.
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s != null) s.m_Clip = clip;
            else m_States.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.m_Clip : null;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.m_Playing;
        }

        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            m_AutoPending = false;
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in m_States) if (other != s) Halt(other);
            s.m_Playing = true;
            return true;
        }

        /// <summary>
        /// Switches at once with no blend; Unity fades the named state in over 0.3 seconds while
        /// fading the others out.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }

        /// <summary>
        /// Returns the named state itself and queues it by name; Unity plays a queued copy of the
        /// state and returns that copy.
        /// </summary>
        public AnimationState PlayQueued(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (isPlaying) m_Queue.Add(animation);
            else Play(animation);
            return s;
        }

        public void Stop()
        {
            m_AutoPending = false;
            m_Queue.Clear();
            foreach (AnimationState s in m_States) Halt(s);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) Halt(s);
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_States) s.time = 0f;
        }

        static void Halt(AnimationState s)
        {
            s.m_Playing = false;
            s.time = 0f;
        }

        // Wrap mode Once: a state stops (and rewinds) when its time passes the end, or 0 when played backwards.
        void Advance(float dt)
        {
            if (m_AutoPending)
            {
                m_AutoPending = false;
                if (playAutomatically && clip != null) Play();
            }
            foreach (AnimationState s in m_States)
            {
                if (!s.m_Playing) continue;
                s.time += dt * s.speed;
                if (s.speed >= 0f ? s.time >= s.length : s.time <= 0f) Halt(s);
            }
            if (m_Queue.Count > 0 && !isPlaying)
            {
                string next = m_Queue[0];
                m_Queue.RemoveAt(0);
                Play(next);
            }
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; }

        public float time { get; set; }
        public float value { get; set; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = (Keyframe[])keys.Clone();
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        // Linear between keys, held flat before the first and after the last.
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                // Straight lines here; Unity follows the keys' tangents, which Keyframe(time,
                // value) sets flat, so between keys (0,0) and (1,1) time 0.25 gives 0.25 here but
                // 0.15625 in Unity.
                if (time <= b.time) return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
