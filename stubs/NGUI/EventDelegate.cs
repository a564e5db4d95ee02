// Stand-in for NGUI 3's EventDelegate (Tasharen Entertainment, absent here): callback lists that widgets and tweens run.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    MonoBehaviour mTarget;
    Callback mCallback;

    EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        mTarget = call == null ? null : call.Target as MonoBehaviour;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate found = list.Find(d => d != null && d.mCallback == callback);
        if (found != null) return found;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    /// <summary>
    /// Unlike NGUI's, this stub has no one-shot delegates and no parameters, so every callback
    /// stays in the list after it runs.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            if (d == null || d.mCallback == null) continue;
            if (d.mCallback.Target is MonoBehaviour)
            {
                // A destroyed target is skipped; a cloned one (Instantiate remaps mTarget) is rebound.
                if (d.mTarget == null) continue;
                if (!ReferenceEquals(d.mCallback.Target, d.mTarget))
                    d.mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), d.mTarget, d.mCallback.Method);
            }
            d.mCallback();
        }
    }
}
