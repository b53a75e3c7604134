// Stand-in for the Unity player's screen and input (console player): text commands that show the UI and the room and act like a user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class GameConsole
{
    const float SettleSeconds = 0.5f;
    const int DragSteps = 10;

    // The left mouse button, as NGUI keeps it between events.
    static readonly UICamera.MouseOrTouch Mouse = new UICamera.MouseOrTouch();

    // Runs one command line and returns what it prints. After every command but quit, frames run
    // for half a second of game time. Never throws: errors come back as a one-line message.
    public static string Execute(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0) return "";
        string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0].ToLowerInvariant();
        string result;
        try
        {
            switch (cmd)
            {
                case "show": result = Show(Rest(line, 1)); break;
                case "room": result = Room(); break;
                case "click": result = Need(parts, 2, "click NAME") ?? Click(Rest(line, 1)); break;
                case "type": result = Need(parts, 2, "type NAME TEXT") ?? Type(parts[1], Rest(line, 2)); break;
                case "slide": result = Need(parts, 3, "slide NAME VALUE") ?? Slide(parts[1], Float(parts[2])); break;
                case "drag": result = Need(parts, 4, "drag NAME X Y") ?? Drag(parts[1], Float(parts[2]), Float(parts[3])); break;
                case "tap": result = Need(parts, 3, "tap X Y") ?? Tap(Float(parts[1]), Float(parts[2])); break;
                case "move": result = Need(parts, 5, "move X1 Y1 X2 Y2") ?? Move(Float(parts[1]), Float(parts[2]), Float(parts[3]), Float(parts[4])); break;
                case "wheel": result = Need(parts, 2, "wheel D") ?? Wheel(Float(parts[1])); break;
                case "key": result = Need(parts, 2, "key KEYCODE") ?? Key(parts[1]); break;
                case "wait": result = Need(parts, 2, "wait SECONDS") ?? Wait(Float(parts[1])); break;
                case "quit":
                    PlayerLoop.Shutdown();
                    return "bye";
                default:
                    return "unknown command: " + cmd + " (show, room, click, type, slide, drag, tap, move, wheel, key, wait, quit)";
            }
        }
        catch (Exception e)
        {
            return cmd + " failed: " + e.GetType().Name + ": " + e.Message;
        }
        try
        {
            PlayerLoop.Run(SettleSeconds);
        }
        catch (Exception e)
        {
            result += "\n" + cmd + " frames failed: " + e.GetType().Name + ": " + e.Message;
        }
        return result;
    }

    static string Need(string[] parts, int count, string usage)
    {
        return parts.Length < count ? "usage: " + usage : null;
    }

    // The line after its first n words, spaces inside kept.
    static string Rest(string line, int n)
    {
        string rest = line;
        for (int i = 0; i < n; i++)
        {
            rest = rest.TrimStart();
            int space = rest.IndexOfAny(new[] { ' ', '\t' });
            rest = space < 0 ? "" : rest.Substring(space);
        }
        return rest.Trim();
    }

    static float Float(string s)
    {
        return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    static string Num(float f)
    {
        return f.ToString("0.###", CultureInfo.InvariantCulture);
    }

    // ---- finding objects ----

    static string Bare(string name)
    {
        while (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - 7).TrimEnd();
        return name;
    }

    static IEnumerable<GameObject> Walk(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject g in Walk(go.transform.GetChild(i).gameObject)) yield return g;
    }

    static IEnumerable<GameObject> AllObjects()
    {
        foreach (GameObject root in PlayerLoop.RootObjects.ToList())
            foreach (GameObject go in Walk(root)) yield return go;
    }

    public static string PathOf(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
        return path;
    }

    // NAME is an object name or a path "A/B/C": C is the object, A and B are ancestors in that
    // order (not necessarily direct parents). "(Clone)" suffixes are ignored. The first active
    // object in scene order wins; "NAME#N" takes the N-th (list items often share one name).
    static GameObject Find(string name)
    {
        int nth = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
        string[] wanted = name.Split('/').Select(s => Bare(s.Trim())).Where(s => s.Length > 0).ToArray();
        if (wanted.Length == 0) return null;
        foreach (GameObject go in AllObjects())
        {
            if (!go.activeInHierarchy || Bare(go.name) != wanted[wanted.Length - 1]) continue;
            int k = wanted.Length - 2;
            for (Transform p = go.transform.parent; p != null && k >= 0; p = p.parent)
                if (Bare(p.name) == wanted[k]) k--;
            if (k < 0 && --nth == 0) return go;
        }
        return null;
    }

    static GameObject UIRootObject()
    {
        return UIRoot.list.Count > 0 ? UIRoot.list[0].gameObject : GameObject.Find("UI Root");
    }

    // ---- show ----

    static string Show(string name)
    {
        GameObject start = name.Length > 0 ? Find(name) : UIRootObject();
        if (start == null) return name.Length > 0 ? "no active object " + name : "no UI Root";
        StringBuilder sb = new StringBuilder();
        ShowTree(start, 0, sb);
        return sb.ToString().TrimEnd('\n');
    }

    static void ShowTree(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return;
        sb.Append(' ', depth * 2).Append(go.name).Append(State(go)).Append('\n');
        for (int i = 0; i < go.transform.childCount; i++) ShowTree(go.transform.GetChild(i).gameObject, depth + 1, sb);
    }

    // The widget state of one object: label="..", input="..", toggle=on|off, slider=0.5,
    // sprite=name, texture=name(WxH), fill=.. and alpha=.. when below 1, disabled for a button
    // that takes no clicks.
    public static string State(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Component c in go.transform.GetComponents<Component>())
        {
            if (c is UILabel) Item(sb, "label=" + Quote(((UILabel)c).text));
            if (c is UIInput) Item(sb, "input=" + Quote(((UIInput)c).value));
            if (c is UIToggle) Item(sb, "toggle=" + (((UIToggle)c).value ? "on" : "off"));
            if (c is UIProgressBar) Item(sb, (c is UISlider ? "slider=" : "progress=") + Num(((UIProgressBar)c).value));
            if (c is UISprite) Item(sb, "sprite=" + (((UISprite)c).spriteName ?? ""));
            if (c is UITexture)
            {
                Texture tex = ((UITexture)c).mainTexture;
                Item(sb, "texture=" + (tex == null ? "none" : tex.name + "(" + tex.width + "x" + tex.height + ")"));
            }
            if (c is UIBasicSprite && ((UIBasicSprite)c).fillAmount < 1f) Item(sb, "fill=" + Num(((UIBasicSprite)c).fillAmount));
            if (c is UIRect && ((UIRect)c).alpha < 1f) Item(sb, "alpha=" + Num(((UIRect)c).alpha));
            if (c is UIButton && !((UIButton)c).isEnabled) Item(sb, "disabled");
        }
        return sb.ToString();
    }

    static void Item(StringBuilder sb, string item)
    {
        sb.Append("  ").Append(item);
    }

    static string Quote(string s)
    {
        return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
    }

    // ---- room ----

    // Every active, enabled renderer outside the UI Root, by path: its material's shader and
    // properties; then the global shader values.
    static string Room()
    {
        GameObject uiRoot = UIRootObject();
        List<KeyValuePair<string, Renderer>> renderers = new List<KeyValuePair<string, Renderer>>();
        foreach (GameObject go in AllObjects())
        {
            if (!go.activeInHierarchy || (uiRoot != null && IsUnder(go.transform, uiRoot.transform))) continue;
            foreach (Renderer r in go.transform.GetComponents<Renderer>())
                if (r.enabled) renderers.Add(new KeyValuePair<string, Renderer>(PathOf(go.transform), r));
        }
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, Renderer> kv in renderers.OrderBy(kv => kv.Key, StringComparer.Ordinal))
        {
            Material mat = kv.Value.sharedMaterial;
            sb.Append(kv.Key);
            if (mat == null)
            {
                sb.Append("  material=none\n");
                continue;
            }
            sb.Append("  material=").Append(mat.name).Append("  shader=").Append(mat.shader == null ? "none" : mat.shader.name).Append('\n');
            foreach (KeyValuePair<string, object> p in mat.Properties)
                sb.Append("    ").Append(p.Key).Append(" = ").Append(Value(p.Value)).Append('\n');
        }
        if (renderers.Count == 0) sb.Append("no room meshes\n");
        List<KeyValuePair<string, object>> globals = Shader.GlobalProperties.ToList();
        if (globals.Count > 0)
        {
            sb.Append("globals\n");
            foreach (KeyValuePair<string, object> p in globals)
                sb.Append("    ").Append(p.Key).Append(" = ").Append(Value(p.Value)).Append('\n');
        }
        return sb.ToString().TrimEnd('\n');
    }

    static bool IsUnder(Transform t, Transform root)
    {
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    static string Value(object v)
    {
        if (v == null) return "none";
        if (v is float) return Num((float)v);
        if (v is Vector2) { Vector2 a = (Vector2)v; return "(" + Num(a.x) + ", " + Num(a.y) + ")"; }
        if (v is Vector3) { Vector3 a = (Vector3)v; return "(" + Num(a.x) + ", " + Num(a.y) + ", " + Num(a.z) + ")"; }
        if (v is Vector4) { Vector4 a = (Vector4)v; return "(" + Num(a.x) + ", " + Num(a.y) + ", " + Num(a.z) + ", " + Num(a.w) + ")"; }
        if (v is Color) { Color c = (Color)v; return "RGBA(" + Num(c.r) + ", " + Num(c.g) + ", " + Num(c.b) + ", " + Num(c.a) + ")"; }
        if (v is Texture) { Texture t = (Texture)v; return t.name + "(" + t.width + "x" + t.height + ")"; }
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    // ---- UI events ----

    static void BeginTouch(GameObject go)
    {
        UICamera.currentTouchID = -1;
        UICamera.currentTouch = Mouse;
        UICamera.currentCamera = UICamera.mainCamera;
        Mouse.current = go;
        Mouse.pressed = go;
        Mouse.last = go;
        Mouse.dragged = go;
        Mouse.totalDelta = Vector2.zero;
        UICamera.hoveredObject = go;
    }

    static void EndTouch()
    {
        Mouse.pressed = null;
        Mouse.dragged = null;
        UICamera.currentTouch = null;
    }

    static bool TakesClicks(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return false;
        Collider col = go.GetComponent<Collider>();
        return col == null || col.enabled;
    }

    // Press, release and click on the object, as NGUI sends them: OnPress(true), the selection
    // moves to it (OnSelect), OnPress(false), OnClick. Its scripts (UIToggle, UIEventListener, ...)
    // react to these messages.
    static string Click(string name)
    {
        GameObject go = Find(name);
        if (go == null) return "no active object " + name;
        string path = PathOf(go.transform);
        if (!TakesClicks(go)) return path + " is disabled; click ignored";
        // The messages go straight to the found object, with no raycast. The click therefore lands
        // even when another widget covers the object or it has no collider. In Unity with NGUI, a
        // real click reaches only the collider that the UI camera's raycast hits first.
        BeginTouch(go);
        UICamera.Notify(go, "OnPress", true);
        UICamera.selectedObject = go;
        UICamera.currentTouch = Mouse;
        UICamera.Notify(Mouse.pressed, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
        EndTouch();
        return "clicked " + path;
    }

    // Selects the input, sets its value (onChange fires) and submits it.
    static string Type(string name, string text)
    {
        GameObject go = Find(name);
        if (go == null) return "no active object " + name;
        UIInput input = go.GetComponent<UIInput>();
        if (input == null) return PathOf(go.transform) + " has no UIInput";
        input.isSelected = true;
        input.value = text;
        input.Submit();
        return "typed \"" + text + "\" into " + PathOf(go.transform);
    }

    static string Slide(string name, float value)
    {
        GameObject go = Find(name);
        if (go == null) return "no active object " + name;
        UIProgressBar bar = go.GetComponent<UIProgressBar>();
        if (bar == null) return PathOf(go.transform) + " has no UISlider";
        bar.value = value;
        return "slid " + PathOf(go.transform) + " to " + Num(bar.value);
    }

    // Where the UI camera shows the object (screen pixels, origin at the bottom left); the screen's
    // centre when there is no orthographic UI camera.
    static Vector3 ScreenPointOf(GameObject go)
    {
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Camera cam = UICamera.mainCamera;
        if (cam == null || !cam.orthographic || cam.orthographicSize <= 0f) return centre;
        // Only the position offset from the camera is scaled, so the camera's rotation and
        // viewport rect are ignored. Unity's Camera.WorldToScreenPoint takes both into account.
        // For example, with orthographicSize 1 on a 720-pixel-high screen, the scale is 360 pixels
        // per unit, and an object 0.5 units right of the camera maps to the centre x plus 180.
        Vector3 rel = go.transform.position - cam.transform.position;
        float scale = Screen.height / 2f / cam.orthographicSize;
        return new Vector3(centre.x + rel.x * scale, centre.y + rel.y * scale, 0f);
    }

    // Presses on the object, drags in steps to the screen point with the left button held
    // (OnDragStart, then OnDrag(delta) each step, to the object being dragged), then releases:
    // OnDragEnd, OnPress(false), and OnDrop to the UI object under the point, if any.
    static string Drag(string name, float x, float y)
    {
        GameObject go = Find(name);
        if (go == null) return "no active object " + name;
        string path = PathOf(go.transform);
        if (!TakesClicks(go)) return path + " is disabled; drag ignored";
        Vector3 from = ScreenPointOf(go);
        Vector3 to = new Vector3(x, y, 0f);

        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        BeginTouch(go);
        Mouse.dragged = go;
        UICamera.Notify(go, "OnPress", true);
        UICamera.selectedObject = go;

        Vector3 last = from;
        for (int i = 1; i <= DragSteps; i++)
        {
            Vector3 pos = Between(from, to, (float)i / DragSteps);
            Vector2 delta = new Vector2(pos.x - last.x, pos.y - last.y);
            last = pos;
            Input.SetMousePosition(pos);
            Mouse.totalDelta = new Vector2(Mouse.totalDelta.x + delta.x, Mouse.totalDelta.y + delta.y);
            UICamera.currentTouchID = -1;
            UICamera.currentTouch = Mouse;
            if (i == 1) UICamera.Notify(Mouse.dragged, "OnDragStart", null);
            UICamera.currentTouch = Mouse;
            UICamera.Notify(Mouse.dragged, "OnDrag", delta);
            UICamera.currentTouch = null;
            PlayerLoop.Frame();
        }

        UICamera.Raycast(to);
        GameObject target = UICamera.hoveredObject;
        Mouse.current = target;
        UICamera.currentTouchID = -1;
        UICamera.currentTouch = Mouse;
        UICamera.Notify(Mouse.dragged, "OnDragEnd", null);
        UICamera.currentTouch = Mouse;
        UICamera.Notify(Mouse.pressed, "OnPress", false);
        if (target != null) UICamera.Notify(target, "OnDrop", Mouse.dragged);
        Input.SetMouseButton(0, false);
        EndTouch();
        PlayerLoop.Frame();
        return "dragged " + path + " to " + Num(x) + "," + Num(y) + (target != null ? " onto " + PathOf(target.transform) : "");
    }

    static Vector3 Between(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    // ---- mouse, wheel and keys for the 3D room ----

    static string Tap(float x, float y)
    {
        Input.SetMousePosition(new Vector3(x, y, 0f));
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
        return "tapped " + Num(x) + "," + Num(y);
    }

    static string Move(float x1, float y1, float x2, float y2)
    {
        Vector3 from = new Vector3(x1, y1, 0f);
        Vector3 to = new Vector3(x2, y2, 0f);
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        for (int i = 1; i <= DragSteps; i++)
        {
            Input.SetMousePosition(Between(from, to, (float)i / DragSteps));
            PlayerLoop.Frame();
        }
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
        return "moved " + Num(x1) + "," + Num(y1) + " to " + Num(x2) + "," + Num(y2);
    }

    static string Wheel(float d)
    {
        Input.AddScrollWheel(d);
        return "wheel " + Num(d);
    }

    static string Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) return "unknown key " + name;
        Input.PressKey(key);
        return "key " + key;
    }

    static string Wait(float seconds)
    {
        PlayerLoop.Run(seconds);
        return "waited " + Num(seconds) + " s";
    }
}
