// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity 5 engine, absent here): keeps its parameters and the last state played.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        HashSet<string> m_Triggers = new HashSet<string>();
        string m_State;

        public bool isInitialized { get; private set; }

        void Awake() { isInitialized = true; }

        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetTrigger(string name) { m_Triggers.Add(name); }
        public void Play(string stateName) { m_State = stateName; }

        /// <summary>
        /// The layer index is ignored, and no controller runs, so only Play changes the state
        /// reported; in Unity, bools, floats and triggers also drive transitions.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
    }
}
