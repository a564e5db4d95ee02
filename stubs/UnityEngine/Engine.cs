// The host's side of the Unity stand-in (Unity 5 engine, absent here): the frame loop, scenes, prefabs, message dispatch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameStep = 1f / 60f;
        public static event Action FrameStarted;
        public static event Action FrameEnded;

        internal class Invocation { public MonoBehaviour owner; public string method; public float due; public float repeat; }

        internal static bool s_BuildingAsset;
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> s_Invokers = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, int> s_SceneIndex = new Dictionary<string, int>();
        static readonly Dictionary<int, Action> s_SceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Type> s_AssetTypes = new Dictionary<string, Type>();
        internal static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal static int s_PendingLevel = -1;

        public static void RegisterScene(int index, string name, Action builder)
        {
            s_SceneIndex[name] = index;
            s_SceneBuilders[index] = builder;
        }
        public static void RegisterPrefab(string path, Func<GameObject> builder) { s_Prefabs[path] = builder; s_Loaded.Remove(path); }
        public static void RegisterAssetType(string pathPrefix, Type type) { s_AssetTypes[pathPrefix] = type; }

        internal static Func<GameObject> PrefabBuilder(string path) { return s_Prefabs.TryGetValue(path, out var b) ? b : null; }
        internal static Type AssetType(string path)
        {
            string prefix = s_AssetTypes.Keys.Where(path.StartsWith).OrderByDescending(k => k.Length).FirstOrDefault();
            return prefix == null ? typeof(GameObject) : s_AssetTypes[prefix];
        }
        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            s_BuildingAsset = true;
            try { return build(); }
            finally { s_BuildingAsset = false; }
        }

        internal static int SceneIndex(string name) { return s_SceneIndex.TryGetValue(name, out int i) ? i : -1; }
        internal static string SceneName(int index) { return s_SceneIndex.FirstOrDefault(p => p.Value == index).Key; }

        // Destroys every object and clears the pending work, the loaded assets, the clock and the host's settings and input: a fresh start for a test.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            s_Coroutines.Clear();
            s_Invokers.Clear();
            s_Destroys.Clear();
            s_Loaded.Clear();
            s_PendingLevel = -1;
            Application.s_LoadedLevel = -1;
            Application.Reset();
            Input.Reset();
            Screen.Reset();
            Handheld.calls.Clear();
            Time.Reset();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepOne();
        }

        static IEnumerable<MonoBehaviour> Running(bool started)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour mb && mb.m_Awoken) list.Add(mb);
            foreach (MonoBehaviour mb in list)
                if (!mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy && mb.m_Started == started) yield return mb;
        }

        static void StepOne()
        {
            Time.Advance(frameStep);
            FrameStarted?.Invoke();
            foreach (MonoBehaviour mb in Running(false)) { mb.m_Started = true; CallMessage(mb, "Start"); }
            // FixedUpdate runs once per frame here, and only when scaled time moves; Unity runs it
            // on its own fixed timestep, zero or more times per frame.
            if (Time.deltaTime > 0f) foreach (MonoBehaviour mb in Running(true)) CallMessage(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Running(true)) CallMessage(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in Running(true)) CallMessage(mb, "LateUpdate");
            // OnGUI is called once per frame in this stub, while Unity calls it once per GUI
            // event, often several times a frame.
            foreach (MonoBehaviour mb in Running(true)) CallMessage(mb, "OnGUI");
            RunCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
                if (d.Value <= Time.time) { s_Destroys.Remove(d); DestroyNow(d.Key); }
            if (s_PendingLevel >= 0) LoadLevelNow();
            FrameEnded?.Invoke();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.Ready(endOfFrame)) c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (Coroutine c in s_Coroutines.ToArray()) if (c.m_Done) c.m_Owner.m_Coroutines.Remove(c);
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in s_Invokers.ToArray())
            {
                if (mb.m_Destroyed) { s_Invokers.Remove(mb); continue; }
                foreach (Invocation inv in mb.m_Invokes.ToArray())
                {
                    if (inv.due > Time.time || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.m_Invokes.Remove(inv);
                    Invoke(mb, inv.method, null, false);
                }
            }
        }

        static void LoadLevelNow()
        {
            int index = s_PendingLevel;
            s_PendingLevel = -1;
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (go.transform.parent == null && !go.m_KeepOnLoad) DestroyNow(go);
            Application.s_LoadedLevel = index;
            Time.s_LevelLoadTime = Time.time;
            if (s_SceneBuilders.TryGetValue(index, out Action build) && build != null) build();
            foreach (MonoBehaviour mb in Running(true).Concat(Running(false)).ToArray())
                Invoke(mb, "OnLevelWasLoaded", index, false);
        }

        internal static void ScheduleDestroy(Object obj, float at) { s_Destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform t) obj = t.gameObject;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) { go.m_ActiveSelf = false; go.HierarchyChanged(true); }
                foreach (GameObject g in GameObject.Subtree(go).ToArray())
                {
                    foreach (Component c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) CallMessage(c, "OnDestroy");
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    g.m_Destroyed = true;
                    GameObject.s_All.Remove(g);
                }
                go.transform.AttachTo(null);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.m_Enabled && c.m_Awoken && c.gameObject.activeInHierarchy) CallMessage(c, "OnDisable");
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.m_Awoken) CallMessage(c, "OnDestroy");
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        internal static void Activate(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                CallMessage(c, "Awake");
            }
            if (c is Behaviour b && b.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy) CallMessage(c, "OnEnable");
        }

        internal static void CallMessage(Component c, string name) { Invoke(c, name, null, false); }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => value != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
                    ?? candidates.FirstOrDefault(m => value == null);
            }
            return s_Methods[key] = found;
        }

        internal static object Call(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name, value);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? new object[0]
                : new[] { value ?? (m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null) };
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        // Calls a script's method by name as Unity does for messages, starting it as a coroutine when it is one.
        internal static bool Invoke(Component c, string name, object value, bool isMessage)
        {
            if (FindMethod(c.GetType(), name, value) == null) return false;
            if (Call(c, name, value) is IEnumerator routine && c is MonoBehaviour mb && !c.m_Destroyed && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This stub reports the simulated unscaled clock, which grows by frameStep each frame;
        /// Unity reads the real time elapsed since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static float s_LevelLoadTime;

        /// <summary>
        /// Each frame moves the clock by the fixed frameStep, scaled by timeScale, unlike Unity,
        /// where deltaTime is the measured length of the frame.
        /// </summary>
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            timeScale = 1f;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public sealed class Resources
    {
        /// <summary>
        /// A path that nothing matches still yields an object here, either a new GameObject or an
        /// instance of the type registered for its prefix; Unity returns null for a missing asset.
        /// </summary>
        public static Object Load(string path)
        {
            if (Engine.s_Loaded.TryGetValue(path, out Object loaded) && loaded != null) return loaded;
            return Engine.s_Loaded[path] = LoadNew(path);
        }

        static Object LoadNew(string path)
        {
            Func<GameObject> prefab = Engine.PrefabBuilder(path);
            if (prefab != null) return Engine.BuildAsset(prefab);
            string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path) ?? "");
            string file = System.IO.Directory.Exists(dir)
                ? System.IO.Directory.GetFiles(dir).FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == System.IO.Path.GetFileName(path)) : null;
            // Any matching file, whatever its extension, becomes a TextAsset in this stub, whereas
            // Unity imports images, audio and other files as their own asset types.
            if (file != null)
            {
                byte[] bytes = System.IO.File.ReadAllBytes(file);
                return new TextAsset { name = System.IO.Path.GetFileName(path), bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes) };
            }
            Type type = Engine.AssetType(path);
            if (type == typeof(GameObject)) return Engine.BuildAsset(() => new GameObject(System.IO.Path.GetFileName(path)));
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = System.IO.Path.GetFileName(path);
            return blank;
        }

        /// <summary>
        /// Unloads nothing here and returns a finished operation, so loaded objects stay cached;
        /// Unity frees assets that are no longer in use.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
