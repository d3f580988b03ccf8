// The player: starts at the Loading scene and runs the frame loop, driven by typed commands from standard input or --script FILE.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static partial class Program
{
    /// <summary>
    /// Filled by the reader thread and drained by Main; the blocking collection lets the two
    /// threads share it without locks.
    /// </summary>
    static readonly BlockingCollection<string> Commands = new BlockingCollection<string>();

    static void Main(string[] args)
    {
        int script = Array.IndexOf(args, "--script");
        // The path is the argument right after --script. The reader runs on a background thread so
        // a blocking Console.ReadLine never stalls the frame loop, and it does not keep the
        // process alive once Main returns.
        new Thread(() => Read(script >= 0 ? args[script + 1] : null)) { IsBackground = true }.Start();
        StartScenes.Register();
        SceneManager.LoadScene("Loading");
        // At most one command is taken per pass, and a frame runs whether or not one came, so the
        // game keeps ticking while input is idle.
        while (!FrameLoop.QuitRequested)
        {
            if (Commands.TryTake(out string line))
            {
                Run(line.Trim());
            }
            FrameLoop.RunFor(0);
        }
        Console.WriteLine("[player] quit");
    }

    // Script lines first, then standard input; the end of input closes the player.
    static void Read(string script)
    {
        // Every script line is queued before any console line, so a script runs through ahead of
        // typed commands.
        foreach (string line in script == null ? Enumerable.Empty<string>() : File.ReadLines(script))
        {
            Commands.Add(line);
        }
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Commands.Add(line);
        }
        // A finite piped input ends the player once all of it has run.
        Commands.Add("quit");
    }

    static void Run(string line)
    {
        // Blank lines and lines starting with # are neither echoed nor run.
        if (line == "" || line.StartsWith("#"))
        {
            return;
        }
        Console.WriteLine("> " + line);
        // At most four parts, so the last argument keeps its spaces: "call Menu/Box Panel.SetTitle
        // two words" gives a[3] = "two words".
        string[] a = line.Split(' ', 4);
        // A missing argument comes back as null instead of throwing.
        string Arg(int i) => i < a.Length ? a[i] : null;
        try
        {
            // For "type" the text is everything after the path, spaces included; any other name
            // gets the whole rest of the line after the command word.
            Console.WriteLine(a[0] switch
            {
                "show" => Show(Arg(1)),
                "click" => Click(Arg(1)),
                "type" => TypeText(Arg(1), line.Split(' ', 3).ElementAtOrDefault(2) ?? ""),
                "key" => Key(Arg(1)),
                "call" => Call(Arg(1), Arg(2), Arg(3)),
                "wait" => Wait(float.Parse(Arg(1), CultureInfo.InvariantCulture)),
                "quit" => Quit(),
                _ => Extra(a[0], line.Split(' ', 2).ElementAtOrDefault(1) ?? ""),
            });
        }
        catch (Exception e)
        {
            // Reflection wraps what an invoked method throws in TargetInvocationException;
            // unwrapping it prints the method's own message.
            Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
        }
    }

    static string Show(string path)
    {
        GameObject start = path == null ? null : GameObject.Find(path);
        // With no path every root object is printed; a path that is not found gives "not found".
        if (path != null && !start)
        {
            return "not found";
        }
        var sb = new StringBuilder();
        // Roots are the objects with no parent; FindObjectsOfType returns only active objects.
        foreach (GameObject g in start ? new[] { start } : (System.Collections.Generic.IEnumerable<GameObject>)UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => !g.transform.parent))
        {
            Print(g, 0, sb);
        }
        return sb.ToString().TrimEnd();
    }

    // A control's label child is shown on the control's own line.
    static void Print(GameObject g, int depth, StringBuilder sb)
    {
        bool control = g.GetComponent<Selectable>() != null;
        // Each line is indented two spaces per level of depth.
        sb.Append(' ', 2 * depth).Append(g.name).Append(Describe(g)).AppendLine();
        foreach (Transform c in g.transform)
        {
            // Inactive children are skipped with their whole subtree. A control's childless text
            // child is left out, since Describe already shows its text as the control's label.
            if (c.gameObject.activeSelf && !(control && TextOf(c.gameObject) != null && !c.Cast<Transform>().Any()))
            {
                Print(c.gameObject, depth + 1, sb);
            }
        }
    }

    /// <summary>
    /// Legacy Text is tried first, then TextMeshPro; null when the object has neither.
    /// </summary>
    static string TextOf(GameObject g) => g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text;

    /// <summary>
    /// Newlines are escaped so each object stays on one line of output.
    /// </summary>
    static string Quote(string s) => s == null ? "" : " \"" + s.Replace("\n", "\\n") + "\"";

    static string Describe(GameObject g)
    {
        // The label is the text of the first child that has any.
        string label = g.transform.Cast<Transform>().Select(c => TextOf(c.gameObject)).FirstOrDefault(t => t != null);
        string s = Quote(TextOf(g));
        if (g.GetComponent<TMP_InputField>() is TMP_InputField f)
        {
            s += " [input" + Quote(f.text) + "]";
        }
        if (g.GetComponent<Button>() is Button b)
        {
            s += " [button" + Quote(label) + (b.interactable ? "]" : ", disabled]");
        }
        if (g.GetComponent<Toggle>() is Toggle t)
        {
            s += (t.isOn ? " [toggle on" : " [toggle off") + Quote(label) + "]";
        }
        if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown d)
        {
            // Options are joined with | and followed by the selected index, e.g. [dropdown
            // "Low|High", 1].
            s += " [dropdown" + Quote(string.Join("|", d.options.Select(o => o.text))) + ", " + d.value + "]";
        }
        return s;
    }

    // As a pointer click: the first object up from PATH with a click handler gets it.
    static string Click(string path)
    {
        GameObject go = GameObject.Find(path);
        // Walks from the found object up through its parents; the pointer data has a default
        // position.
        for (Transform t = go ? go.transform : null; t; t = t.parent)
        {
            if (t.GetComponent<IPointerClickHandler>() != null)
            {
                EventSystem.Send<IPointerClickHandler>(t.gameObject, h => h.OnPointerClick(new PointerEventData(EventSystem.current)));
                return "ok";
            }
        }
        // Tells a missing path apart from an object with no click handler above it.
        return go ? "no click handler" : "not found";
    }

    static string TypeText(string path, string text)
    {
        TMP_InputField field = GameObject.Find(path)?.GetComponent<TMP_InputField>();
        if (field == null)
        {
            return "not found";
        }
        field.Select();
        // The text is assigned whole, not typed key by key.
        field.text = text;
        return "ok";
    }

    // The other commands: a method of this class marked [Command("name")], given the rest of the line.
    static string Extra(string name, string rest)
    {
        // Every static method of Program, public or not, is searched for a Command attribute with
        // this name; the method gets the rest of the line as its one string argument and its
        // return value is printed.
        MethodInfo m = typeof(Program).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .FirstOrDefault(x => x.GetCustomAttribute<CommandAttribute>()?.Name == name);
        return m == null ? "unknown command" : (string)m.Invoke(null, new object[] { rest });
    }

    // Down for one frame, up the next, on the Input System keyboard and the legacy Input.
    static string Key(string name)
    {
        if (!KeyControls(name, out ButtonControl key, out string code))
        {
            return "not found";
        }
        // Down, one frame, then up with no frame here; the release takes effect in the frame Main
        // runs after the command.
        foreach (bool pressed in new[] { true, false })
        {
            SetKey(key, code, pressed);
            if (pressed)
            {
                FrameLoop.RunFor(0);
            }
        }
        return "ok";
    }

    static void SetKey(ButtonControl key, string code, bool pressed)
    {
        // key is null when the Input System keyboard has no such key, code null when no KeyCode
        // matches; either one alone is enough.
        key?.SetPressed(pressed);
        if (code != null)
        {
            Input.SetKey(Enum.Parse<KeyCode>(code), pressed);
        }
    }

    // A key by name on the Input System keyboard and as a legacy KeyCode; false if neither has it.
    static bool KeyControls(string name, out ButtonControl key, out string code)
    {
        // Case-insensitive spellings tried: "a" finds aKey and KeyCode A, "1" finds digit1Key and
        // Alpha1, "up" finds upArrowKey and UpArrow, "enter" also finds Return.
        string[] names = { name, name + "Key", "digit" + name + "Key", name + "ArrowKey", "Alpha" + name, name + "Arrow", name == "enter" ? "Return" : name };
        bool Match(string n) => names.Any(c => c.Equals(n, StringComparison.OrdinalIgnoreCase));
        // Read from the current keyboard or, when there is none, from keyboard.
        key = typeof(Keyboard).GetProperties().Where(p => p.PropertyType == typeof(KeyControl) && Match(p.Name))
            .Select(p => (ButtonControl)p.GetValue(Keyboard.current ?? keyboard)).FirstOrDefault();
        code = Enum.GetNames(typeof(KeyCode)).FirstOrDefault(Match);
        return key != null || code != null;
    }

    // What a UI event would call: a public method of a component, with at most one argument.
    static string Call(string path, string target, string arg)
    {
        GameObject go = GameObject.Find(path);
        // The target is written Component.Method; the component is the first on the object whose
        // type's short name matches.
        string[] cm = target.Split('.');
        Component c = go ? go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == cm[0]) : null;
        // The method is the first public one of that name taking one parameter when an argument is
        // given, none otherwise.
        MethodInfo m = c?.GetType().GetMethods().FirstOrDefault(x => x.Name == cm[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
        if (m == null)
        {
            return "not found";
        }
        Type type = m.GetParameters().FirstOrDefault()?.ParameterType;
        // Enums are parsed by name ignoring case; other types go through Convert.ChangeType with
        // the invariant culture, so "0.5" becomes a float 0.5.
        object result = m.Invoke(c, arg == null ? null : new[] { type.IsEnum ? Enum.Parse(type, arg, true) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) });
        // "ok" for void or a null result, otherwise "ok" followed by the value.
        return result == null ? "ok" : "ok " + result;
    }

    static string Wait(float seconds)
    {
        FrameLoop.RunFor(seconds);
        return "ok";
    }

    // As closing the window: the code may delay the quit (Application.wantsToQuit).
    static string Quit()
    {
        Application.Quit();
        return "ok";
    }
}

/// <summary>
/// Marks a method as a typed command that Extra can find by name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
sealed class CommandAttribute : Attribute
{
    public CommandAttribute(string name) => Name = name;

    public string Name { get; }
}
