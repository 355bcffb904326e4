// Stands in for NGUI's UIScrollView: moves its content and panel clip offset together (no momentum or dragging).
using UnityEngine;

/// <summary>
/// Scrolls by moving its object and the panel's clip offset in opposite directions, so the view
/// stays put. ResetPosition restores the values saved on first use, whereas NGUI aligns the content
/// to the view's edge, and UpdatePosition does nothing here.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public Movement movement = Movement.Horizontal;
    public Vector3 currentMomentum { get; set; }

    Vector3 mStartPosition;
    Vector2 mStartClipOffset;
    bool mStartKept;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    void Awake()
    {
        KeepStart();
    }

    void KeepStart()
    {
        if (mStartKept) return;
        mStartKept = true;
        mStartPosition = transform.localPosition;
        UIPanel p = panel;
        if (p != null) mStartClipOffset = p.clipOffset;
    }

    // Box around the active widgets below the scroll view, in its local space (positions only, no scale).
    public Bounds bounds
    {
        get
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            bool any = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (UIWidget w in widgets)
            {
                Vector3 c = Vector3.zero;
                for (Transform t = w.transform; t != null && t != transform; t = t.parent) c += t.localPosition;
                Vector3 half = new Vector3(w.width * 0.5f, w.height * 0.5f, 0f);
                Vector3 lo = c - half;
                Vector3 hi = c + half;
                if (!any)
                {
                    min = lo;
                    max = hi;
                    any = true;
                }
                else
                {
                    min = new Vector3(System.Math.Min(min.x, lo.x), System.Math.Min(min.y, lo.y), System.Math.Min(min.z, lo.z));
                    max = new Vector3(System.Math.Max(max.x, hi.x), System.Math.Max(max.y, hi.y), System.Math.Max(max.z, hi.z));
                }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        KeepStart();
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    public void ResetPosition()
    {
        KeepStart();
        transform.localPosition = mStartPosition;
        UIPanel p = panel;
        if (p != null) p.clipOffset = mStartClipOffset;
        currentMomentum = Vector3.zero;
    }

    public void UpdatePosition() { }

    public void Drag() { }
}
