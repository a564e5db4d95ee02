// Stand-in for NGUI 3's tweens and TypewriterEffect (Tasharen Entertainment, absent here): values really move over time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;
    float mWait;
    bool mStarted;

    public float tweenFactor
    {
        get { return mFactor; }
        set
        {
            mFactor = Mathf.Clamp01(value);
            Sample(mFactor, false);
        }
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    void OnDisable() { mStarted = false; }

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f) return;
            dt = -mWait;
            mWait = 0f;
        }
        mFactor += duration > 0f ? mDirection * dt / duration : mDirection;
        if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= (float)System.Math.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        bool finished = style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f);
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, finished);
        if (!finished) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>
    /// Here the curves are quadratic and smoothstep; NGUI uses sine-based curves and also applies
    /// the tweener's animation curve.
    /// </summary>
    void Sample(float factor, bool isFinished)
    {
        float f = factor;
        if (method == Method.EaseIn) f = f * f;
        else if (method == Method.EaseOut) f = 1f - (1f - f) * (1f - f);
        else if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
        OnUpdate(f, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// In this stub a zero duration finishes on the next Update, whereas NGUI's Begin methods apply
    /// the end value and finish at once.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.AddMissingComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;
    float mAlpha = 1f;

    UIRect rect { get { return mRect != null ? mRect : mRect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(); } }

    public float value
    {
        get { return rect != null ? rect.alpha : mAlpha; }
        set
        {
            mAlpha = value;
            if (rect != null) rect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }
}

public class TweenFOV : UITweener
{
    public float from = 60f;
    public float to = 60f;

    public float value
    {
        get { Camera cam = GetComponent<Camera>(); return cam != null ? cam.fieldOfView : from; }
        set { Camera cam = GetComponent<Camera>(); if (cam != null) cam.fieldOfView = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenFOV Begin(GameObject go, float duration, float to)
    {
        TweenFOV comp = Begin<TweenFOV>(go, duration);
        comp.from = comp.value;
        comp.to = to;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return comp;
    }
}

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    UILabel mLabel;
    string mFullText = "";
    string mShown;
    int mOffset;
    float mProgress;
    bool mReset = true;
    bool mActive;

    public bool isActive { get { return mActive; } }

    public void ResetToBeginning() { mReset = true; }

    void OnEnable() { mReset = true; }

    /// <summary>
    /// Only shows whole characters; NGUI's TypewriterEffect can also fade characters in, pause
    /// after punctuation and run finish callbacks.
    /// </summary>
    void Update()
    {
        if (mLabel == null) mLabel = GetComponent<UILabel>();
        if (mLabel == null) return;
        if (mReset || (mActive && mLabel.text != mShown))
        {
            mFullText = mLabel.text;
            mOffset = 0;
            mProgress = 0f;
            mReset = false;
            mActive = true;
        }
        if (!mActive) return;
        mProgress += charsPerSecond * RealTime.deltaTime;
        while (mOffset < mFullText.Length && mProgress >= 1f)
        {
            mProgress -= 1f;
            mOffset = SkipMarkup(mOffset) + 1;
        }
        mOffset = System.Math.Min(mOffset, mFullText.Length);
        if (mOffset >= mFullText.Length) mActive = false;
        mLabel.text = mShown = mFullText.Substring(0, mOffset);
    }

    // A markup tag such as [ff0000], [-] or [b] appears whole, together with the character after it.
    int SkipMarkup(int i)
    {
        while (i < mFullText.Length && mFullText[i] == '[')
        {
            int close = mFullText.IndexOf(']', i);
            if (close < 0 || close - i > 9) break;
            i = close + 1;
        }
        return i;
    }
}
