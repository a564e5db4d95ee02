// Stand-in for NGUI 3's NGUITools, RealTime and ActiveAnimation (Tasharen Entertainment, absent here): helpers over the engine.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            // Keeps the prefab's local position, rotation and scale, whereas NGUI resets them to
            // zero, identity and one.
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }
}

public class RealTime : MonoBehaviour
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public class ActiveAnimation : MonoBehaviour
{
    public void Reset()
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null) anim.Rewind();
    }
}
