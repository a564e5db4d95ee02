// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity 5 engine, absent here): nothing is heard; a source plays for its clip's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }

        /// <summary>
        /// Loads nothing and reports success; Unity loads the clip's sample data.
        /// </summary>
        public bool LoadAudioData() { return true; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_Live = new List<AudioSource>();

        // Sound runs in real time, as in Unity: Time.timeScale does not slow it, AudioListener.pause holds it.
        static AudioSource()
        {
            Engine.FrameStarted += () =>
            {
                foreach (AudioSource s in s_Live.ToArray())
                {
                    if (s.m_Destroyed || !s.m_Playing) { s_Live.Remove(s); continue; }
                    if (s.m_Paused || AudioListener.pause) continue;
                    // Negative pitch still moves time forward here; Unity plays the clip backwards
                    // at that rate.
                    s.time += Time.unscaledDeltaTime * Math.Abs(s.pitch);
                    float length = s.clip != null ? s.clip.length : 0f;
                    if (s.time < length) continue;
                    if (s.loop && length > 0f) s.time %= length;
                    else s.Stop();
                }
            };
        }

        bool m_Playing, m_Paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = clip != null;
            m_Paused = false;
            time = 0f;
            if (m_Playing && !s_Live.Contains(this)) s_Live.Add(this);
        }

        public void Stop()
        {
            m_Playing = m_Paused = false;
            time = 0f;
        }

        public void Pause() { m_Paused = m_Playing; }
        public void UnPause() { m_Paused = false; }

        void OnDisable() { Stop(); }
    }
}
