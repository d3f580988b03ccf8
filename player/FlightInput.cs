// The user's gamepad, drags and headset, and loading a scene by name: connect a gamepad, move its sticks, press or hold its face
// buttons; drag a UI element and drop it; put the headset on or take it off, turn it; load a test scene.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

static partial class Program
{
    static GameObject dragged;
    static Vector3 dragLocal;
    static InputDevice? headset;

    static float[] Numbers(string[] a) => a.Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();

    static readonly Keyboard keyboard = Keyboard.current;

    // keyboard off|on: the keyboard is detached (Keyboard.current is null, as on a touch device) or attached again.
    [Command("keyboard")]
    static string AttachKeyboard(string state)
    {
        Keyboard.current = state == "off" ? null : keyboard;
        return "ok";
    }

    // culture NAME: the device's locale (number formats), as the system would set it.
    [Command("culture")]
    static string SetCulture(string name)
    {
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(name);
        return "ok";
    }

    // gamepad: a gamepad is connected (Gamepad.current).
    [Command("gamepad")]
    static string ConnectGamepad(string rest)
    {
        Gamepad.current ??= new Gamepad();
        FrameLoop.RunFor(0);
        return "ok";
    }

    // stick left|right X Y: the stick stays there until moved again.
    [Command("stick")]
    static string Stick(string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        StickControl stick = a.Length != 3 || Gamepad.current == null ? null : a[0] == "left" ? Gamepad.current.leftStick : a[0] == "right" ? Gamepad.current.rightStick : null;
        if (stick == null)
        {
            return "not found";
        }
        float[] n = Numbers(a.Skip(1).ToArray());
        stick.value = new Vector2(n[0], n[1]);
        FrameLoop.RunFor(0);
        return "ok";
    }

    // pad north|south|east|west [down|up]: a face button pressed for one frame, or held down, or let up.
    [Command("pad")]
    static string Pad(string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var button = (ButtonControl)typeof(Gamepad).GetProperty("button" + (a.Length > 0 ? a[0] : ""), System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase)?.GetValue(Gamepad.current);
        if (button == null || Gamepad.current == null)
        {
            return "not found";
        }
        string how = a.Length > 1 ? a[1] : "";
        button.SetPressed(how != "up");
        FrameLoop.RunFor(0);
        if (how == "")
        {
            button.SetPressed(false);
            FrameLoop.RunFor(0);
        }
        return "ok";
    }

    // drag PATH DX DY: the pointer presses PATH at its centre and, held, moves by DX, DY across it (in its rect's units); a further
    // drag of the same PATH moves on from there.
    [Command("drag")]
    static string Drag(string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject target = a.Length == 3 ? GameObject.Find(a[0]) : null;
        if (!target)
        {
            return "not found";
        }
        if (target != dragged)
        {
            Drop("");
            dragged = target;
            dragLocal = Vector3.zero;
            PointerEventData down = DragData(Vector2.zero);
            Input.SetMouseButton(0, true);
            Handle<IPointerDownHandler>(target, h => h.OnPointerDown(down));
            Handle<IBeginDragHandler>(target, h => h.OnBeginDrag(down));
        }
        float[] n = Numbers(a.Skip(1).ToArray());
        dragLocal += new Vector3(n[0], n[1], 0);
        PointerEventData data = DragData(new Vector2(n[0], n[1]));
        Handle<IDragHandler>(target, h => h.OnDrag(data));
        FrameLoop.RunFor(0);
        return "ok";
    }

    // drop: the dragged element is let go (pointer up, end of drag).
    [Command("drop")]
    static string Drop(string rest)
    {
        if (!dragged)
        {
            return "nothing dragged";
        }
        GameObject target = dragged;
        PointerEventData up = DragData(Vector2.zero);
        dragged = null;
        Input.SetMouseButton(0, false);
        Handle<IPointerUpHandler>(target, h => h.OnPointerUp(up));
        Handle<IEndDragHandler>(target, h => h.OnEndDrag(up));
        FrameLoop.RunFor(0);
        return "ok";
    }

    // Where the held pointer is: the point of the dragged element's rect, at first its centre.
    static PointerEventData DragData(Vector2 delta)
    {
        Vector3 at = dragged.transform.TransformPoint(dragLocal);
        Input.mousePosition = at;
        return new PointerEventData(EventSystem.current) { position = at, delta = delta };
    }

    // headset on|off: it is put on or taken off (the first use connects it); headset X Y Z: it turns to these Euler angles.
    [Command("headset")]
    static string Headset(string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        InputDevice head = headset ??= InputDevices.Connect("Headset", InputDeviceCharacteristics.HeadMounted);
        if (a.Length == 3)
        {
            float[] n = Numbers(a);
            head.SetFeatureValue(CommonUsages.deviceRotation, Quaternion.Euler(n[0], n[1], n[2]));
        }
        else if (a.Length == 1 && (a[0] == "on" || a[0] == "off"))
        {
            head.SetFeatureValue(CommonUsages.userPresence, a[0] == "on");
        }
        else
        {
            return "not found";
        }
        FrameLoop.RunFor(0);
        return "ok";
    }

    // scene NAME: the scene of that name is loaded, such as a test scene.
    [Command("scene")]
    static string LoadScene(string name)
    {
        SceneManager.LoadScene(name);
        FrameLoop.RunFor(0);
        return "ok";
    }
}
