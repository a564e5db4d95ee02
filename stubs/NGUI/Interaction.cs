// Stand-in for NGUI 3's UICamera, key navigation, event forwarding, dragging, scroll view and table (Tasharen Entertainment, absent here).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static GameObject sSelected;

    public static GameObject hoveredObject { get; set; }
    public static bool disableController;
    public static RaycastHit lastHit;

    /// <summary>
    /// This field has no effect in this stub, and nothing here sets hoveredObject from the mouse;
    /// NGUI's UICamera raycasts mouse and touch input to hover, press and click objects.
    /// </summary>
    public bool useMouse = true;

    public static GameObject selectedObject
    {
        get { return sSelected; }
        set
        {
            if (sSelected == value) return;
            GameObject old = sSelected;
            sSelected = value;
            if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null && sSelected == value) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The controller's part: an arrow key moves the hover along the hovered object's UIKeyNavigation link, or where it is unset or hidden to the
    // nearest button that way on screen as its constraint allows; Return clicks it.
    void Update()
    {
        GameObject go = hoveredObject;
        if (disableController || go == null) return;
        UIKeyNavigation nav = go.GetComponent<UIKeyNavigation>();
        Vector3 dir = Input.GetKeyDown(KeyCode.UpArrow) ? Vector3.up : Input.GetKeyDown(KeyCode.DownArrow) ? Vector3.down
            : Input.GetKeyDown(KeyCode.LeftArrow) ? Vector3.left : Input.GetKeyDown(KeyCode.RightArrow) ? Vector3.right : Vector3.zero;
        GameObject next = nav == null ? null : dir == Vector3.up ? nav.onUp : dir == Vector3.down ? nav.onDown
            : dir == Vector3.left ? nav.onLeft : dir == Vector3.right ? nav.onRight : null;
        if (nav != null && (next == null || !next.activeInHierarchy) && nav.Searches(dir)) next = Nearest(go, dir);
        if (next != null && next.activeInHierarchy)
        {
            go.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
            hoveredObject = next;
            next.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        }
        else if (Input.GetKeyDown(KeyCode.Return) && (go.GetComponent<UIButton>() == null || go.GetComponent<UIButton>().isEnabled))
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    // The nearest active key-navigable object on screen within 45 degrees of the direction, or null.
    static GameObject Nearest(GameObject from, Vector3 dir)
    {
        GameObject best = null;
        float bestDistance = float.MaxValue;
        foreach (UIKeyNavigation other in Object.FindObjectsOfType(typeof(UIKeyNavigation)))
        {
            Vector3 offset = other.transform.position - from.transform.position;
            offset.z = 0f;
            float along = Vector3.Dot(offset, dir);
            if (!other.enabled || along <= 0f || Mathf.Abs(offset.x * dir.y - offset.y * dir.x) > along || offset.sqrMagnitude >= bestDistance) continue;
            best = other.gameObject;
            bestDistance = offset.sqrMagnitude;
        }
        return best;
    }
}

public class UIKeyNavigation : MonoBehaviour
{
    public enum Constraint
    {
        None,
        Vertical,
        Horizontal,
        Explicit,
    }

    public Constraint constraint = Constraint.None;
    public GameObject onUp;
    public GameObject onDown;
    public GameObject onLeft;
    public GameObject onRight;
    /// <summary>
    /// This field is never read in this stub, whereas NGUI moves the key focus to this object when
    /// the current one is clicked.
    /// </summary>
    public GameObject onClick;

    // Whether the constraint lets an arrow that has no active link look for the nearest button that way on screen.
    public bool Searches(Vector3 dir)
    {
        return dir != Vector3.zero && (constraint == Constraint.None || (constraint == Constraint.Vertical ? dir.x == 0f : constraint == Constraint.Horizontal && dir.y == 0f));
    }
}

public class UIForwardEvents : MonoBehaviour
{
    public GameObject target;

    void OnClick() { Forward("OnClick", null); }
    void OnPress(bool isPressed) { Forward("OnPress", isPressed); }
    void OnDrag(Vector2 delta) { Forward("OnDrag", delta); }
    void OnDrop(GameObject go) { Forward("OnDrop", go); }
    void OnSelect(bool selected) { Forward("OnSelect", selected); }
    void OnSubmit() { Forward("OnSubmit", null); }

    void Forward(string message, object arg)
    {
        if (target != null && target != gameObject) target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIDragObject : MonoBehaviour
{
    /// <summary>
    /// Moves its own transform by the raw delta; NGUI's UIDragObject moves a separate target and
    /// adds drag effects and momentum.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (enabled) transform.localPosition += (Vector3)delta;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    /// <summary>
    /// This stub only finds the scroll view; NGUI's UIDragScrollView forwards presses, drags and
    /// scrolls to it.
    /// </summary>
    void Start()
    {
        if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
    }
}

public class UIScrollView : MonoBehaviour
{
    const float kPixelsPerStep = 25f;

    Vector3 mStart;
    bool mHasStart;

    void Awake() { Remember(); }

    void Remember()
    {
        if (mHasStart) return;
        mStart = transform.localPosition;
        mHasStart = true;
    }

    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStart;
    }

    /// <summary>
    /// Moves a fixed 25 units per step with no bounds or momentum; NGUI's UIScrollView uses its
    /// scroll-wheel factor and keeps content within its bounds.
    /// </summary>
    public void Scroll(float delta)
    {
        Remember();
        transform.localPosition += new Vector3(0f, -delta * kPixelsPerStep, 0f);
    }
}

public class UITable : UIWidgetContainer
{
    bool mReposition;

    public bool repositionNow
    {
        set
        {
            if (!value) return;
            mReposition = true;
            enabled = true;
        }
    }

    void Start()
    {
        Reposition();
        enabled = false;
    }

    void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    // Lays the active children out in one column, top to bottom, each as tall as its tallest widget.
    public virtual void Reposition()
    {
        mReposition = false;
        float y = 0f;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(child.localPosition.x, y, child.localPosition.z);
            float height = 0f;
            foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>(true)) height = Mathf.Max(height, w.height);
            y -= height;
        }
    }
}
