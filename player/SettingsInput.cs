// A component's input action, as a controller's trackpad or button drives it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

static partial class Program
{
    // action PATH Component.field X [Y]: the input action of that InputActionReference field takes a value until the next one: one
    // number for a button, two for a trackpad or stick; 0 lets it go.
    [Command("action")]
    static string Action(string args)
    {
        string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] names = a.Length > 2 ? a[1].Split('.') : new string[2];
        Component c = GameObject.Find(a[0])?.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == names[0]);
        if (!(c?.GetType().GetField(names[1])?.GetValue(c) is InputActionReference reference))
        {
            return "not found";
        }
        float[] n = Numbers(a.Skip(2).ToArray());
        reference.action.SetValue(n.Length == 1 ? n[0] : (object)new Vector2(n[0], n[1]));
        FrameLoop.RunFor(0);
        return "ok";
    }
}
