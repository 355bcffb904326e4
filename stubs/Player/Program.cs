// Stands in for the Unity player: runs the game's scenes headless and takes typed commands in place of touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string scene = "Mobile_Intro";
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--scene")
                scene = args[i + 1];

        Engine.Start(scene);
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            List<string> words = Split(line);
            if (words.Count == 0 || words[0].StartsWith("#"))
                continue;
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    static void Run(List<string> w)
    {
        string arg = w.Count > 1 ? w[1] : null;
        switch (w[0])
        {
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "frames":
                for (int i = int.Parse(arg); i > 0; i--)
                    Engine.Step();
                break;
            case "click":
                Click(Resolve(arg));
                break;
            case "drag":
                Drag(Resolve(arg), Resolve(w[2]));
                break;
            case "key":
                // A chord (LeftControl+LeftShift+D): all down, a frame, then up from the last, a frame each.
                KeyCode[] keys = arg.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                foreach (KeyCode key in keys)
                    Input.SetKey(key, true);
                Engine.Step();
                foreach (KeyCode key in Enumerable.Reverse(keys))
                {
                    Input.SetKey(key, false);
                    Engine.Step();
                }
                break;
            case "touch":
                Input.SetTouchCount(int.Parse(arg));
                Engine.Step();
                Input.SetTouchCount(0);
                Engine.Step();
                break;
            case "type":
                Input.SetInputString(arg.Replace("\\b", "\b"));
                Engine.Step();
                Input.SetInputString("");
                break;
            case "tree":
                if (arg == null)
                    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                        Print(root.transform, 0);
                else
                    Print(Resolve(arg).transform, 0);
                break;
            case "scene":
                Console.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "pause":
            case "resume":
                Engine.Pause(w[0] == "pause");
                Engine.Step();
                break;
            default:
                Console.WriteLine("error: unknown command " + w[0]);
                break;
        }
    }

    // Words split at spaces; double quotes keep spaces and colons in one word.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder sb = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                sb = sb ?? new StringBuilder();
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (sb != null)
                    words.Add(sb.ToString());
                sb = null;
            }
            else
                (sb = sb ?? new StringBuilder()).Append(c);
        }
        if (sb != null)
            words.Add(sb.ToString());
        return words;
    }

    // The path of t from a root, or from below `under` when one is given.
    static string PathOf(Transform t, Transform under = null) { return t.parent == null || t.parent == under ? t.name : PathOf(t.parent, under) + "/" + t.name; }

    // A path from a root, the end of a path, or a unique name; active objects first. A segment may end
    // in #N to pick the N-th (from 1, in tree order) of the objects the path up to it names, for
    // clones of one prefab that share a name ("MiniMapItemCell(Clone)#2/button"); the rest of the
    // path is then looked up below that one.
    static GameObject Resolve(string path, Transform under = null)
    {
        if (path == null)
            throw new ArgumentException("missing PATH");
        string[] segs = path.Split('/');
        for (int i = 0; i < segs.Length; i++)
        {
            int hash = segs[i].LastIndexOf('#'), n;
            if (hash <= 0 || !int.TryParse(segs[i].Substring(hash + 1), out n))
                continue;
            segs[i] = segs[i].Substring(0, hash);
            List<GameObject> nth = Match(string.Join("/", segs, 0, i + 1), under);
            if (n < 1 || n > nth.Count)
                throw new ArgumentException("no object " + path + " (" + nth.Count + " found)");
            return i + 1 < segs.Length ? Resolve(string.Join("/", segs, i + 1, segs.Length - i - 1), nth[n - 1].transform) : nth[n - 1];
        }
        List<GameObject> found = Match(path, under);
        if (found.Count == 0)
            throw new ArgumentException("no object " + path);
        if (found.Count > 1)
            throw new ArgumentException("more than one object " + path + ": " + string.Join(", ", found.Take(4).Select(g => PathOf(g.transform))));
        return found[0];
    }

    // The objects that path names (exactly, else as the end of their path), in tree order; only the
    // active ones when some are active.
    static List<GameObject> Match(string path, Transform under)
    {
        List<GameObject> all = new List<GameObject>();
        if (under != null)
            all.AddRange(under.GetComponentsInChildren<Transform>(true).Where(t => t != under).Select(t => t.gameObject));
        else
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                    all.Add(t.gameObject);
        List<GameObject> found = all.Where(g => PathOf(g.transform, under) == path).ToList();
        if (found.Count == 0)
            found = all.Where(g => PathOf(g.transform, under).EndsWith("/" + path)).ToList();
        if (found.Count > 1 && found.Any(g => g.activeInHierarchy))
            found = found.Where(g => g.activeInHierarchy).ToList();
        return found;
    }

    // The camera that shows go: one in the same root (the UI camera under a UI Root), else the main one.
    static Camera CameraFor(GameObject go)
    {
        Camera[] cams = Camera.allCameras;
        foreach (Camera c in cams)
            if (c.transform.root == go.transform.root)
                return c;
        foreach (Camera c in cams)
            if ((c.cullingMask & (1 << go.layer)) != 0 && c.GetComponent<UICamera>() == null)
                return c;
        return Camera.main ?? (cams.Length > 0 ? cams[0] : null);
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        Camera cam = CameraFor(go);
        Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero;
        return new Vector2(p.x, p.y);
    }

    static void Click(GameObject go)
    {
        if (!go.activeInHierarchy)
            throw new ArgumentException(PathOf(go.transform) + " is inactive");
        Vector2 pos = ScreenPoint(go);
        Input.SetMousePosition(pos);
        UICamera.currentCamera = CameraFor(go);
        UICamera.lastTouchPosition = pos;
        UICamera.currentTouch = new UICamera.MouseOrTouch { pos = pos, lastPos = pos, current = go, pressed = go };
        UICamera.Notify(go, "OnClick", null);
        UICamera.currentTouch = null;
        Engine.Step();
    }

    // Press on a, move to b over a few frames, release. The mouse is set for each frame; NGUI's
    // OnPress/OnDrag go to a from here unless the UICamera itself would send them to a.
    static void Drag(GameObject a, GameObject b)
    {
        const int steps = 5;
        Vector2 from = ScreenPoint(a), to = ScreenPoint(b), pos = from;
        UICamera ui = UICamera.list.FirstOrDefault(c => c != null && c.isActiveAndEnabled);
        GameObject viaCamera = ui != null && ui.useTouch ? (UICamera.Raycast(ui.cachedCamera, from) ?? UICamera.fallThrough) : null;
        bool manual = viaCamera != a;
        UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch { pos = from, lastPos = from, current = a, pressed = a, dragged = a };

        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        if (manual)
            Send(a, touch, "OnPress", true);
        Engine.Step();
        for (int i = 1; i <= steps; i++)
        {
            Vector2 next = from + (to - from) * ((float)i / steps);
            Input.SetMousePosition(next);
            touch.lastPos = pos;
            touch.delta = next - pos;
            touch.totalDelta += touch.delta;
            touch.pos = pos = next;
            if (manual)
                Send(a, touch, "OnDrag", touch.delta);
            Engine.Step();
        }
        Input.SetMouseButton(0, false);
        touch.pressed = null;
        if (manual)
            Send(a, touch, "OnPress", false);
        Engine.Step();
    }

    static void Send(GameObject go, UICamera.MouseOrTouch touch, string message, object arg)
    {
        UICamera.currentCamera = CameraFor(go);
        UICamera.lastTouchPosition = touch.pos;
        UICamera.currentTouch = touch;
        UICamera.Notify(go, message, arg);
        UICamera.currentTouch = null;
    }

    // One line per active object: components, world and local position, label text, sprite name and
    // disabled components.
    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        StringBuilder sb = new StringBuilder();
        sb.Append(' ', depth * 2).Append(t.name).Append(" [");
        List<string> extra = new List<string>();
        bool first = true;
        foreach (Component c in t.GetComponents<Component>())
        {
            if (c is Transform)
                continue;
            sb.Append(first ? "" : ", ").Append(c.GetType().Name);
            first = false;
            foreach (string prop in new[] { "text", "spriteName" })
            {
                PropertyInfo p = c.GetType().GetProperty(prop, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
                {
                    string v = p.GetValue(c) as string;
                    if (v != null)
                        extra.Add(prop + "=\"" + v.Replace("\n", "\\n") + "\"");
                }
            }
        }
        sb.Append("] ").Append(t.position.ToString());
        // The local position too: under the scaled roots it is in UI pixels, and one decimal of world is too coarse.
        Vector3 lp = t.localPosition;
        if (lp != Vector3.zero)
            sb.Append(string.Format(CultureInfo.InvariantCulture, " local=({0:F0}, {1:F0})", lp.x, lp.y));
        foreach (string e in extra)
            sb.Append(' ').Append(e);
        foreach (Behaviour b in t.GetComponents<Behaviour>())
            if (!b.enabled)
                sb.Append(" disabled=").Append(b.GetType().Name);
        Console.WriteLine(sb.ToString());
        foreach (Transform child in t)
            Print(child, depth + 1);
    }
}
