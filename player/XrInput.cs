// The user's XR devices and window: connect an XR controller or a SenseGlove glove, press its buttons, move its stick; the window's
// focus; press and lift the mouse over a UI rect; load a scene by name; read a member as an inspector shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SGCore.SG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

static partial class Program
{
    static readonly Dictionary<string, InputDevice> Controllers = new Dictionary<string, InputDevice>();
    static readonly Dictionary<string, SenseGlove> Gloves = new Dictionary<string, SenseGlove>();
    static GameObject pressed;

    // xr left|right connect [NAME] | disconnect | press BUTTON | release BUTTON | axis X Y, BUTTON being trigger, grip, menu, primary or
    // secondary. No frame runs here, so the frame after this command is the one that reads the change.
    [Command("xr")]
    static string Xr(string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a[1] == "connect")
        {
            var hand = a[0] == "left" ? InputDeviceCharacteristics.Left : InputDeviceCharacteristics.Right;
            Controllers[a[0]] = InputDevices.Connect(a.Length > 2 ? a[2] : a[0] + " controller", hand);
            return "ok";
        }
        if (!Controllers.TryGetValue(a[0], out InputDevice device))
        {
            return "not connected";
        }
        switch (a[1])
        {
            case "disconnect":
                InputDevices.Disconnect(device);
                Controllers.Remove(a[0]);
                break;
            case "press":
            case "release":
                device.SetFeatureValue((InputFeatureUsage<bool>)typeof(CommonUsages).GetField(a[2] + "Button").GetValue(null), a[1] == "press");
                break;
            case "axis":
                float[] xy = a.Skip(2).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                device.SetFeatureValue(CommonUsages.primary2DAxis, new Vector2(xy[0], xy[1]));
                break;
            default:
                return "unknown";
        }
        return "ok";
    }

    // glove left|right connect | disconnect: a SenseGlove glove of that hand.
    [Command("glove")]
    static string Glove(string args)
    {
        string[] a = args.Split(' ');
        if (a[1] == "connect")
        {
            Gloves[a[0]] = SenseGlove.Connect(a[0] == "right");
        }
        else if (Gloves.Remove(a[0], out SenseGlove glove))
        {
            glove.Disconnect();
        }
        return "ok";
    }

    // focus on|off: the window gains or loses focus; one frame runs.
    [Command("focus")]
    static string Focus(string on)
    {
        FrameLoop.Focus(on == "on");
        FrameLoop.RunFor(0);
        return "ok";
    }

    // press PATH [U V]: the mouse goes there and button 0 goes down, with the pointer-down handler of the first object up from PATH
    // that has one; lift: button 0 comes up, with that object's pointer-up handler. One frame runs after each.
    [Command("press")]
    static string PressAt(string args)
    {
        if (!(ScreenPoint(args, out GameObject target) is Vector2 at) || !target)
        {
            return "not found";
        }
        Input.mousePosition = at;
        Input.SetMouseButton(0, true);
        pressed = target;
        Handle<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData(EventSystem.current) { position = at }));
        FrameLoop.RunFor(0);
        return "ok";
    }

    [Command("lift")]
    static string Lift(string rest)
    {
        Input.SetMouseButton(0, false);
        if (pressed)
        {
            Handle<IPointerUpHandler>(pressed, h => h.OnPointerUp(new PointerEventData(EventSystem.current) { position = Input.mousePosition }));
        }
        pressed = null;
        FrameLoop.RunFor(0);
        return "ok";
    }

    // get PATH Component.member[.member...], or get Type.member[.member...] for a static one: a field or property, public or not;
    // the items of an array or list.
    [Command("get")]
    static string Get(string args)
    {
        string[] a = args.Split(' ');
        string[] names = a[^1].Split('.');
        object value = a.Length > 1 ? GameObject.Find(a[0])?.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == names[0]) : null;
        Type type = value?.GetType() ?? (a.Length > 1 ? null : Type.GetType(names[0] + ", Client"));
        foreach (string name in names.Skip(1))
        {
            MemberInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                m = (MemberInfo)t.GetField(name, all) ?? t.GetProperty(name, all);
            }
            if (m == null)
            {
                return "not found";
            }
            value = m is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)m).GetValue(value);
            type = value?.GetType();
        }
        string Text(object v) => Convert.ToString(v, CultureInfo.InvariantCulture) ?? "null";
        return value is IEnumerable items && !(value is string) && !(value is Component) ? string.Join(", ", items.Cast<object>().Select(Text)) : Text(value);
    }
}
