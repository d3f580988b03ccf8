// The user's held keys and mouse: hold and release a key or mouse button, move the mouse to a point of a UI rect, click there,
// turn the wheel.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Controls;

static partial class Program
{
    [Command("hold")]
    static string Hold(string name) => Press(name, true);

    [Command("release")]
    static string Release(string name) => Press(name, false);

    // A key as `key` names it, or a mouse button (mouse0, mouse1, mouse2), down or up until the next change; one frame runs.
    static string Press(string name, bool pressed)
    {
        if (name.StartsWith("mouse") && int.TryParse(name.Substring(5), out int button))
        {
            Input.SetMouseButton(button, pressed);
        }
        else if (KeyControls(name, out ButtonControl key, out string code))
        {
            SetKey(key, code, pressed);
        }
        else
        {
            return "not found";
        }
        FrameLoop.RunFor(0);
        return "ok";
    }

    // mouse PATH [U V]: to a point of a UI rect, U and V from 0 to 1 across it (the centre by default); mouse X Y: to screen pixels.
    [Command("mouse")]
    static string MoveMouse(string args)
    {
        if (!(ScreenPoint(args, out _) is Vector2 at))
        {
            return "not found";
        }
        Input.mousePosition = at;
        FrameLoop.RunFor(0);
        return "ok";
    }

    // point PATH [U V]: the mouse goes there and clicks: button 0 down for a frame, then up, with the pointer down, up and click
    // handlers of the first object up from PATH that has each.
    [Command("point")]
    static string Point(string args)
    {
        if (!(ScreenPoint(args, out GameObject target) is Vector2 at) || !target)
        {
            return "not found";
        }
        Input.mousePosition = at;
        var data = new PointerEventData(EventSystem.current) { position = at };
        Input.SetMouseButton(0, true);
        Handle<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        FrameLoop.RunFor(0);
        Input.SetMouseButton(0, false);
        Handle<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        Handle<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        FrameLoop.RunFor(0);
        return "ok";
    }

    // scroll DY: the wheel turns by DY for one frame.
    [Command("scroll")]
    static string Scroll(string dy)
    {
        Input.mouseScrollDelta = new Vector2(0, float.Parse(dy, CultureInfo.InvariantCulture));
        FrameLoop.RunFor(0);
        return "ok";
    }

    static void Handle<T>(GameObject target, System.Action<T> call) where T : IEventSystemHandler
    {
        for (Transform t = target.transform; t; t = t.parent)
        {
            if (t.GetComponent<T>() != null)
            {
                EventSystem.Send(t.gameObject, call);
                return;
            }
        }
    }

    // "X Y" in screen pixels, or "PATH [U V]" across the object's rect; null if PATH is not found.
    static Vector2? ScreenPoint(string args, out GameObject target)
    {
        string[] a = args.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float[] n = a.Skip(1).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        target = null;
        if (a.Length == 2 && float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
        {
            return new Vector2(x, n[0]);
        }
        target = a.Length > 0 ? GameObject.Find(a[0]) : null;
        if (!target)
        {
            return null;
        }
        float u = n.Length > 0 ? n[0] : 0.5f, v = n.Length > 1 ? n[1] : 0.5f;
        if (!(target.transform is RectTransform r))
        {
            return (Vector2)target.transform.position;
        }
        Rect rect = r.rect;
        return (Vector2)r.TransformPoint(new Vector3(rect.x + u * rect.width, rect.y + v * rect.height, 0));
    }
}
