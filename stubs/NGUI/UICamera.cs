// Stands in for NGUI's UICamera: turns the mouse (standing in for a touch) into OnPress/OnDrag/OnClick messages.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame the first enabled UICamera feeds the left mouse button into one shared MouseOrTouch.
/// A press goes to the topmost widget hit, or to fallThrough. Movement past mouseDragThreshold
/// sends OnDrag. A release sends OnPress false, then OnClick if the pointer is still over that
/// object and has moved little. No OnHover, OnSelect, OnDragStart or OnDragEnd is sent, unlike
/// NGUI.
/// </summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
    }

    public static List<UICamera> list = new List<UICamera>();

    public static MouseOrTouch currentTouch;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    public static Camera currentCamera;

    public bool useTouch = true;
    public float mouseDragThreshold = 4f;
    public float mouseClickThreshold = 10f;

    static MouseOrTouch mMouse = new MouseOrTouch();

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    public static Camera mainCamera
    {
        get { return list.Count > 0 && list[0] != null ? list[0].cachedCamera : null; }
    }

    protected void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    // Sends funcName to go; a missing receiver is fine.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // The widget under a screen point: of all colliders hit, the one whose widget is drawn on top.
    public static GameObject Raycast(Camera cam, Vector3 screenPos)
    {
        if (cam == null) return null;
        // Every collider on the ray counts whatever its layer, while NGUI keeps only layers in the
        // camera's event receiver mask.
        RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screenPos), float.PositiveInfinity);
        GameObject best = null;
        int bestDepth = int.MinValue;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider == null || !hit.collider.enabled) continue;
            GameObject go = hit.collider.gameObject;
            UIWidget w = go.GetComponent<UIWidget>();
            int depth = w != null ? w.depth : 0;
            if (best == null || depth > bestDepth)
            {
                best = go;
                bestDepth = depth;
            }
        }
        return best;
    }

    // Only the first enabled UICamera handles the mouse, so each press is reported once.
    protected void Update()
    {
        list.RemoveAll(c => c == null);
        if (list.Count == 0 || list[0] != this || !useTouch) return;

        bool down = Input.GetMouseButtonDown(0);
        bool held = Input.GetMouseButton(0);
        bool up = Input.GetMouseButtonUp(0);
        if (!down && !held && !up) return;

        Vector2 pos = Input.mousePosition;
        MouseOrTouch touch = mMouse;
        touch.delta = down ? Vector2.zero : pos - touch.pos;
        touch.lastPos = down ? pos : touch.pos;
        touch.pos = pos;
        lastTouchPosition = pos;
        currentCamera = cachedCamera;
        currentTouch = touch;

        if (down)
        {
            GameObject hit = Raycast(currentCamera, pos);
            touch.current = hit != null ? hit : fallThrough;
            touch.pressed = touch.current;
            touch.dragged = touch.current;
            touch.totalDelta = Vector2.zero;
            touch.dragStarted = false;
            hoveredObject = touch.current;
            Notify(touch.pressed, "OnPress", true);
        }
        else if (touch.pressed != null && touch.delta != Vector2.zero)
        {
            touch.totalDelta += touch.delta;
            if (!touch.dragStarted && touch.totalDelta.magnitude > mouseDragThreshold) touch.dragStarted = true;
            if (touch.dragStarted) Notify(touch.dragged, "OnDrag", touch.delta);
        }

        if (up)
        {
            GameObject pressed = touch.pressed;
            touch.pressed = null;
            Notify(pressed, "OnPress", false);
            if (pressed != null && touch.totalDelta.magnitude < mouseClickThreshold && Raycast(currentCamera, pos) == pressed)
                Notify(pressed, "OnClick", null);
            touch.dragged = null;
        }

        currentTouch = null;
    }
}
