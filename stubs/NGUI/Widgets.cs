// Stand-in for NGUI 3's widgets, panel, buttons, slider, toggle and input (Tasharen Entertainment, absent here): they hold their values.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint bottomAnchor = new AnchorPoint();

    public Transform cachedTransform { get { return transform; } }
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;

    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
    public Vector2 relativeSize { get { return new Vector2(width, height); } }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int spacingY { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }
    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    /// <summary>
    /// Only records the state; NGUI's SetState also tweens the widget's color toward the color set
    /// for that state.
    /// </summary>
    public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public override bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return enabled && (col == null || col.enabled);
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;

    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return mValue; }
        set
        {
            // Only the stored value changes here, so the thumb and bar never move; NGUI also
            // redraws the foreground and repositions the thumb when the value changes.
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
    [System.Obsolete("Use 'value' instead")]
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIToggle : UIWidgetContainer
{
    bool mValue;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public bool value { get { return mValue; } set { Set(value); } }

    /// <summary>
    /// There is no radio-group handling and no activation tween or animation here; NGUI's Set also
    /// turns off the other toggles in the same group.
    /// </summary>
    public void Set(bool state)
    {
        if (state == mValue) return;
        mValue = state;
        EventDelegate.Execute(onChange);
    }
}

public class UIInput : MonoBehaviour
{
    string mValue = "";

    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public string value { get { return mValue; } set { mValue = value ?? ""; } }

    [System.Obsolete("Use UIInput.value instead")]
    public string text { get { return value; } set { this.value = value; } }
}
