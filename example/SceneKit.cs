// The host's part (what Unity's scenes and prefabs would hold): small helpers that the scene builders share.
using System;
using UnityEngine;

public static partial class Scenes
{
    // A child object under parent (or a root when parent is null) with the given components.
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // Builds an object inactive, so that its scripts wake only when the builder has set their inspector values.
    public static GameObject Inactive(GameObject parent, string name, params Type[] components)
    {
        var go = Child(parent, name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // A blank clip (missing art): named, with a length.
    public static AudioClip Sound(string name, float length = 1f) { return new AudioClip(name, length); }

    public static Animation Anim(GameObject go, params string[] clips)
    {
        var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string clip in clips) anim.AddClip(new AnimationClip(clip, 1f), clip);
        return anim;
    }

    // The player's click on a menu button: NGUI sends OnClick to the active, enabled button of that type (a disabled one's collider is off).
    public static void Click(ButtonController.Type type)
    {
        foreach (ButtonController button in UnityEngine.Object.FindObjectsOfType(typeof(ButtonController)))
            if (button.m_type == type && button.GetComponent<UIButton>().isEnabled) { button.gameObject.SendMessage("OnClick"); return; }
        throw new InvalidOperationException("No active, enabled " + type + " button");
    }
}
