// What a caller of the code does where no scene of it does: call a method with several arguments (steps, rows and callbacks that
// nothing in the code opens), and listen to an event that nothing in the code subscribes.
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Sfs2X.Entities.Data;
using UnityEngine;

static partial class Program
{
    // invoke PATH Component.Method ARG...: a public method of a component, inactive ones too; each argument by its parameter's type
    // (JSON text for a JSONObject; a callback Action<T> prints "[NAME] value" with the parameter's name).
    [Command("invoke")]
    static string Invoke(string args)
    {
        string[] a = args.Split(' ');
        string[] path = a[0].Split('/', 2), cm = a[1].Split('.');
        Transform t = GameObject.Find(path[0])?.transform;
        t = path.Length > 1 ? t?.Find(path[1]) : t;
        Component c = t?.gameObject.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == cm[0]);
        MethodInfo m = c?.GetType().GetMethods().FirstOrDefault(x => x.Name == cm[1] && x.GetParameters().Length == a.Length - 2);
        if (m == null)
        {
            return "not found";
        }
        object[] values = m.GetParameters().Select((p, i) => Argument(p, a[i + 2])).ToArray();
        object result = m.Invoke(c, values);
        return result == null ? "ok" : "ok " + result;
    }

    static object Argument(ParameterInfo p, string text)
    {
        Type type = p.ParameterType;
        if (type == typeof(JSONObject))
        {
            return new JSONObject(text);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Action<>))
        {
            return typeof(Program).GetMethod(nameof(Callback), BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type.GetGenericArguments()).Invoke(null, new object[] { p.Name });
        }
        return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static Action<T> Callback<T>(string name) => value => Console.WriteLine($"[{name}] {Shown(value)}");

    static string Shown(object value) => value is ISFSObject o ? o.ToJson() : Convert.ToString(value, CultureInfo.InvariantCulture);

    // listen Type.Event: from now on each raise of that static event prints "[event] Type.Event(arguments)".
    [Command("listen")]
    static string Listen(string name)
    {
        int dot = name.LastIndexOf('.');
        EventInfo e = Type.GetType(name.Substring(0, dot) + ", Client")?.GetEvent(name.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        if (e == null)
        {
            return "not found";
        }
        ParameterExpression[] ps = e.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        Expression body = Expression.Call(typeof(Program).GetMethod(nameof(Heard), BindingFlags.Static | BindingFlags.NonPublic), Expression.Constant(name),
            Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
        e.AddEventHandler(null, Expression.Lambda(e.EventHandlerType, body, ps).Compile());
        return "ok";
    }

    static void Heard(string name, object[] args) => Console.WriteLine($"[event] {name}({string.Join(", ", args.Select(Shown))})");
}
