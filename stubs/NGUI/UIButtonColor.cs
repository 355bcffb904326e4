// Stands in for NGUI's UIButtonColor: the object a button tints (tinting itself is not drawn).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public GameObject tweenTarget;

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void Awake()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
    }
}
