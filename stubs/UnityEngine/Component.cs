// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity 5 engine, absent here): scripts, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string value) { m_GameObject.name = value; }
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && gameObject.activeInHierarchy) Engine.CallMessage(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// In this stub an operation is always finished, with isDone true and progress 1, unlike Unity,
    /// where both follow the real load or unload as it runs.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal bool m_Done;
        internal float m_WaitUntil;
        internal int m_ResumeFrame;
        internal bool m_AtEndOfFrame;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            if (m_WaitFor != null) return m_WaitFor.m_Done && !endOfFrame;
            if (m_AtEndOfFrame) return endOfFrame;
            return !endOfFrame && Time.frameCount >= m_ResumeFrame && Time.time >= m_WaitUntil;
        }

        internal void Step()
        {
            m_WaitFor = null;
            m_AtEndOfFrame = false;
            m_WaitUntil = float.MinValue;
            m_ResumeFrame = Time.frameCount + 1;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { m_Done = true; return; }
            object y = m_Routine.Current;
            if (y is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
            else if (y is WaitForEndOfFrame) m_AtEndOfFrame = true;
            else if (y is Coroutine c) m_WaitFor = c;
            else if (y is IEnumerator nested) m_WaitFor = m_Owner.StartCoroutine(nested) ?? Finished();
        }

        Coroutine Finished() { var c = new Coroutine(m_Owner, null, null); c.m_Done = true; return c; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> m_Invokes = new List<Engine.Invocation>();
        internal bool m_Started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Engine.Call(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            m_Coroutines.Add(c);
            Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { StopWhere(c => c.m_Routine == routine); }
        public void StopCoroutine(string methodName) { StopWhere(c => c.m_MethodName == methodName); }
        public void StopCoroutine(Coroutine routine) { StopWhere(c => c == routine); }
        public void StopAllCoroutines() { StopWhere(c => true); }

        void StopWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in m_Coroutines.FindAll(match)) c.m_Done = true;
            m_Coroutines.RemoveAll(match);
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Engine.FindMethod(GetType(), methodName, null) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            m_Invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
            if (!Engine.s_Invokers.Contains(this)) Engine.s_Invokers.Add(this);
        }
        public void CancelInvoke() { m_Invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking() { return m_Invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return m_Invokes.Exists(i => i.method == methodName); }
    }
}
