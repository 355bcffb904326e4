// Stands in for NGUI's UIPanel: alpha, depth and clip offset kept as state (no drawing).
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public int depth;
    public int startingRenderQueue = 3000;
    [SerializeField] Vector2 mClipOffset;

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    public float width
    {
        get { return GetViewSize().x; }
    }

    public float height
    {
        get { return GetViewSize().y; }
    }

    // No clipping is drawn, so the view is the whole UI screen: the root's height at the screen's aspect.
    public Vector2 GetViewSize()
    {
        UIRoot root = GetComponentInParent<UIRoot>();
        float h = root != null ? root.activeHeight : Screen.height;
        return new Vector2(Screen.height > 0 ? h * Screen.width / Screen.height : h, h);
    }
}
