/*
 * A console driver for the game: Main resets the host, applies two environment settings, registers
 * the code-built scenes, loads "Game" and steps one frame, then hands each input line to
 * Commands.Run until input ends or a line reads "quit". Commands.Run splits the line on
 * whitespace, picks an action by its first word and turns any exception into an "error:" line, so
 * a bad command prints a message instead of ending the loop. The actions find objects through
 * Host.AllObjects and act on them directly or by reflection. They then step the engine with
 * Host.Step or Host.Run, so the text they return already reflects the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using EngineHost;
using GameCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        // The start's settings: CHEATS=1 turns the cheats build switch on; DEVICE_MEMORY=MB sets the device's memory.
        BuildFlags.cheats = Environment.GetEnvironmentVariable("CHEATS") == "1";
        var memory = Environment.GetEnvironmentVariable("DEVICE_MEMORY");
        // Only applied when DEVICE_MEMORY is set; a value that is not an integer throws here,
        // before any scene loads, since Main has no catch of its own.
        if (memory != null) Host.SetMemory(int.Parse(memory, CultureInfo.InvariantCulture));
        Scenes.Register();
        Host.LoadScene("Game");
        // One frame after the load, so the scene has started before the first command reads it, as
        // Frame does after a click.
        Host.Step();
        Console.WriteLine("Game loaded. Type help for the commands.");
        string line;
        // The check is on the trimmed line, so "quit now" does not end the loop: Run sees the
        // first word quit and prints nothing.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // With piped input no terminal shows what was typed, so each line is echoed after a
            // prompt to keep the transcript readable.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            var output = Commands.Run(line);
            // Blank lines and quit give an empty string and print nothing.
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}

/// <summary>
/// The typed commands: each runs against the live scene and returns the lines it prints.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Each usage is padded to 30 characters before its description; Args picks the line starting
    /// with the command name and a space and keeps those first 30 characters as the usage message.
    /// A new command needs a line in this shape, or its usage text comes out wrong.
    /// </summary>
    public const string Help =
        "wait S                        run S seconds of frames\n" +
        "move X Z                      joystick axes (-1..1); move 0 0 lets go\n" +
        "press NAME                    click the Button on the object NAME (only if shown and interactable)\n" +
        "call NAME COMP METHOD [ARGS]  call a public method, as a UI button wired in the editor does\n" +
        "drag DX DY                    swipe on the camera panel\n" +
        "tap X Y                       tap the screen at pixel X, Y\n" +
        "show                          the screen: shown texts, buttons and bars, the game state, money\n" +
        "inspect NAME COMP             the public fields and properties of that component\n" +
        "pref KEY VALUE                set a saved preference\n" +
        "load SCENE                    open a scene by name (\"Menu\", \"Game\")\n" +
        "help, quit                    (NAME may be a path: JumpButton/Cooldown)";

    public static string Run(string line)
    {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so "
        // wait   2 " gives ["wait", "2"].
        var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        try
        {
            switch (a[0])
            {
                case "wait":
                    Args(a, 2);
                    // Time.time after the run shows the game clock the wait reached.
                    Host.Run(Number(a[1]));
                    return "waited " + a[1] + " s (time " + Fmt(Time.time) + ")";
                case "move":
                    Args(a, 3);
                    // The axes hold their values until the next move, so "move 1 0" followed by
                    // "wait 2" keeps pushing for the whole two seconds.
                    Host.SetAxis("Horizontal", Number(a[1]));
                    Host.SetAxis("Vertical", Number(a[2]));
                    return "joystick " + a[1] + " " + a[2];
                case "press":
                    Args(a, 2);
                    return Press(a[1]);
                case "call":
                    // At least four words; any after the method name become its arguments.
                    Args(a, 4, true);
                    return Call(a);
                case "drag":
                    Args(a, 3);
                    return Drag(Number(a[1]), Number(a[2]));
                case "tap":
                    Args(a, 3);
                    Host.Tap(Number(a[1]), Number(a[2]));
                    // One frame is stepped after the tap, as after a load.
                    Host.Step();
                    return "tapped " + a[1] + " " + a[2];
                case "show":
                    return Show();
                case "inspect":
                    Args(a, 3);
                    // Find and Part both throw ArgumentException when nothing matches, which the
                    // catch prints without a type name.
                    return Inspect(Part(Find(a[1]), a[2]));
                case "pref":
                    Args(a, 3, true);
                    // The value is the rest of the line rejoined with single spaces, so a string
                    // preference can hold words, but runs of spaces collapse to one.
                    return Pref(a[1], string.Join(" ", a.Skip(2)));
                case "load":
                    Args(a, 2);
                    Host.LoadScene(a[1]);
                    Host.Step();
                    return "loaded " + a[1];
                case "help":
                    return Help;
                case "quit":
                    // Reached only by lines such as "quit now" that Main's exact check lets
                    // through; the loop goes on.
                    return "";
                default:
                    return "unknown command: " + a[0] + " (try help)";
            }
        }
        catch (Exception e)
        {
            // Call invokes methods by reflection, which wraps their exceptions in
            // TargetInvocationException; unwrapping shows the one the method threw.
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            // ArgumentException and its subtypes carry this class's own messages and print bare;
            // any other keeps its type name, e.g. "error: NullReferenceException: ...".
            return "error: " + (e is ArgumentException ? "" : e.GetType().Name + ": ") + e.Message;
        }
    }

    static void Args(string[] a, int count, bool more = false)
    {
        // count includes the command word; more lets extra words through. "wait" alone has 1 word,
        // fewer than 2, and gives "usage: wait S".
        if (a.Length < count || a.Length > count && !more)
            throw new ArgumentException("usage: " + Help.Split('\n').First(l => l.StartsWith(a[0] + " ")).Substring(0, 30).Trim());
    }

    static float Number(string s)
    {
        float value;
        // Invariant culture makes the dot the decimal separator on any machine; "1,5" fails, since
        // Float style allows no group separators.
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            throw new ArgumentException("not a number: " + s);
        return value;
    }

    /// <summary>
    /// The object of that name (or path "Parent/Child"), active or not; an active one first.
    /// </summary>
    static GameObject Find(string path)
    {
        var names = path.Split('/');
        GameObject inactive = null;
        foreach (var go in Host.AllObjects())
        {
            var t = go.transform;
            // Names are matched from the end: the object's own name against the last path part,
            // then each parent against the part before. "JumpButton/Cooldown" matches any Cooldown
            // whose parent is JumpButton, whatever lies above.
            int i = names.Length - 1;
            while (i >= 0 && t != null && t.name == names[i])
            {
                t = t.parent;
                i--;
            }
            // A part left over means a name differed or the parents ran out first.
            if (i >= 0) continue;
            // An active match is returned at once, even when an inactive one came earlier in the
            // list.
            if (go.activeInHierarchy) return go;
            if (inactive == null) inactive = go;
        }
        if (inactive == null) throw new ArgumentException("no object " + path);
        return inactive;
    }

    static Component Part(GameObject go, string type)
    {
        // Transform is answered directly, since every object has one.
        if (type == "Transform") return go.transform;
        var all = go.GetComponents<Component>();
        // An exact type name wins; only when none matches are the base classes of each component
        // searched in GetComponents order, so "Animal" finds the Player component and
        // "ActiveAbility" the first ability on the object.
        var found = all.FirstOrDefault(c => c.GetType().Name == type);
        for (int i = 0; found == null && i < all.Length; i++)
            for (var t = all[i].GetType().BaseType; found == null && t != null; t = t.BaseType)
                if (t.Name == type) found = all[i];
        if (found == null) throw new ArgumentException(go.name + " has no " + type);
        return found;
    }

    static string Press(string name)
    {
        var go = Find(name);
        var button = go.GetComponent<Button>();
        // The checks run in this order, so a hidden button that is also not interactable is
        // reported as not shown.
        if (button == null) return name + " has no Button";
        if (!go.activeInHierarchy) return name + " is not shown";
        if (!button.interactable) return name + " is not interactable";
        // The listeners are invoked directly, without the event system, so these three checks are
        // the only conditions a press has to meet.
        button.onClick.Invoke();
        Frame();
        return "pressed " + name;
    }

    /// <summary>
    /// A public method by name and argument count (optional ones may be left out); the arguments
    /// are converted to its parameter types.
    /// </summary>
    static string Call(string[] a)
    {
        var component = Part(Find(a[1]), a[2]);
        var args = a.Skip(4).ToArray();
        string problem = "no public method " + a[2] + "." + a[3] + " taking " + args.Length + " argument(s)";
        // Overloads are tried in the order reflection returns them; the first whose name and
        // argument count fit and whose arguments all convert is invoked.
        foreach (var method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
        {
            var ps = method.GetParameters();
            // The given arguments may not outnumber the parameters, nor fall short of the
            // parameters without defaults.
            if (method.Name != a[3] || args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional))
                continue;
            object[] values;
            try
            {
                // Left-out trailing parameters take their defaults: for M(int a, bool b = true),
                // "call X C M 4" passes (4, true).
                values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            }
            catch (Exception e)
            {
                // A conversion failure becomes the message and the next overload is tried; if none
                // is invoked, the last failure, or the no-method text, is thrown.
                problem = a[3] + " (" + string.Join(", ", ps.Select(p => p.ParameterType.Name)) + "): " + e.Message;
                continue;
            }
            var result = method.Invoke(component, values);
            Frame();
            // A non-void result is shown through Fmt; void methods report only the call.
            return "called " + a[2] + "." + a[3] + (method.ReturnType == typeof(void) ? "" : " = " + Fmt(result));
        }
        throw new ArgumentException(problem);
    }

    /// <summary>
    /// One frame; when it loaded a scene, one more, so the new scene has started.
    /// </summary>
    static void Frame()
    {
        var before = GameManager.Instance;
        bool had = before != null;
        Host.Step();
        // Unity's == reports a destroyed object as null, so a manager that existed before the step
        // and compares null after it was destroyed during the step, which is taken as a scene
        // change and given a second frame.
        if (had && before == null) Host.Step();
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(string)) return s;
        // "1" and "0" are accepted beside true and false in any case; "0" never reaches
        // bool.Parse, and a word such as "yes" makes it throw.
        if (type == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
        if (type == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
        // Enum names match ignoring case, and a numeric string parses as the underlying value.
        if (type.IsEnum) return Enum.Parse(type, s, true);
        // Any other parameter type cannot be typed at the console; Call reports this message for
        // that overload.
        throw new ArgumentException("cannot type a " + type.Name);
    }

    static string Drag(float dx, float dy)
    {
        var panel = ControlsPanel.Instance;
        if (panel == null || !panel.gameObject.activeInHierarchy) return "ControlsPanel is not shown";
        // Every swipe starts at the screen centre and ends DX, DY pixels from it, e.g. on
        // 1280×720, "drag 100 0" runs from (640, 360) to (740, 360).
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var end = new PointerEventData { position = centre + new Vector2(dx, dy) };
        panel.PointerDown(new PointerEventData { position = centre });
        panel.Drag(end);
        // One frame runs while the pointer is still down; PointerExit comes after it.
        Host.Step();
        panel.PointerExit(end);
        return "dragged " + Fmt(dx) + " " + Fmt(dy);
    }

    static string Pref(string key, string value)
    {
        int i;
        float f;
        // Integer first, then float, then string: "3" is stored as an int, "3.5" as a float and
        // "abc" as a string, so a float preference must be typed with a decimal point to be stored
        // as one.
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            PlayerPrefs.SetInt(key, i);
        else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            PlayerPrefs.SetFloat(key, f);
        else
            PlayerPrefs.SetString(key, value);
        return "pref " + key + " = " + value;
    }

    /// <summary>
    /// The game state, then every shown text, button and bar in creation order.
    /// </summary>
    static string Show()
    {
        var sb = new StringBuilder();
        sb.Append("scene " + SceneManager.GetActiveScene().name);
        var gm = GameManager.Instance;
        if (gm != null) sb.Append(", state " + gm.state + ", money " + gm.scores);
        sb.Append(", timeScale " + Fmt(Time.timeScale));
        foreach (var go in Host.AllObjects())
        {
            // Objects hidden by themselves or by a parent are skipped along with their texts,
            // buttons and bars.
            if (!go.activeInHierarchy) continue;
            var text = go.GetComponent<Text>();
            // A text counts as shown only when it is enabled, not fully transparent and not empty,
            // which leaves out the InfoText that Canvas makes transparent.
            if (text != null && text.enabled && text.color.a > 0 && text.text.Length > 0)
                sb.Append("\ntext " + go.name + ": " + text.text.Replace("\n", " / "));
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                sb.Append("\nbutton " + go.name + (button.interactable ? "" : " (not interactable)"));
                // The cooldown fill comes from the btnCd child that Active puts under each ability
                // button.
                var cd = go.GetComponentInChildren<btnCd>();
                if (cd != null) sb.Append(", cooldown " + Fmt(cd.GetComponent<Image>().fillAmount));
            }
            var bar = go.GetComponent<StatBar>();
            if (bar != null) sb.Append("\nbar " + go.name + ": " + Fmt(bar.fillAmount));
        }
        return sb.ToString();
    }

    static string Inspect(Component c)
    {
        // Transforms show world position and rotation, local scale and activity instead of their
        // reflected members.
        var t = c as Transform;
        if (t != null)
            return "position " + Fmt(t.position) + "\neulerAngles " + Fmt(t.eulerAngles) + "\nlocalScale " + Fmt(t.localScale) + "\nactive " + t.gameObject.activeInHierarchy;
        // Base members first; a member redeclared lower down shows once.
        var lines = new List<string>();
        var seen = new HashSet<string>();
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        // The walk starts at the component's own type and stops before MonoBehaviour, Behaviour or
        // Component, so engine members are left out.
        for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
        {
            var block = new List<string>();
            // seen.Add returns false for a name a more derived type already listed, so each name
            // appears once with the most derived value.
            foreach (var f in type.GetFields(flags).Where(f => seen.Add(f.Name)))
                block.Add(f.Name + " " + Fmt(f.GetValue(c)));
            // Write-only properties and indexers are skipped; they cannot be read without an
            // argument.
            foreach (var p in type.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && seen.Add(p.Name)))
            {
                string value;
                // A getter that throws shows its exception type in brackets instead of ending the
                // listing.
                try { value = Fmt(p.GetValue(c)); }
                catch (Exception e) { value = "(" + (e.InnerException ?? e).GetType().Name + ")"; }
                block.Add(p.Name + " " + value);
            }
            // Each base type's block goes before those collected so far, giving base-first order.
            lines.InsertRange(0, block);
        }
        var behaviour = c as Behaviour;
        // enabled goes above all members.
        if (behaviour != null) lines.Insert(0, "enabled " + behaviour.enabled);
        return c.name + " " + c.GetType().Name + "\n" + string.Join("\n", lines);
    }

    static string Fmt(object v, int depth = 0)
    {
        // Unity objects come first: a destroyed one is a non-null reference that
        // UnityEngine.Object's == reports as null.
        if (v is UnityEngine.Object)
        {
            var o = (UnityEngine.Object)v;
            if (o == null) return "null";
            // Components print as object/type, e.g. "Player/Health"; assets print their name, or
            // their type in brackets when unnamed.
            return o is Component ? o.name + "/" + o.GetType().Name : o.name.Length > 0 ? o.name : "(" + o.GetType().Name + ")";
        }
        if (v == null) return "null";
        // Rounds to three places; adding 0.0 turns a negative zero into zero, so -0.0001 prints
        // "0", not "-0". The "0.###" format drops trailing zeros: 2.5 prints "2.5".
        if (v is float) return (Math.Round((float)v, 3) + 0.0).ToString("0.###", CultureInfo.InvariantCulture);
        if (v is Vector3)
        {
            var p = (Vector3)v;
            return "(" + Fmt(p.x) + ", " + Fmt(p.y) + ", " + Fmt(p.z) + ")";
        }
        if (v is LayerMask) return ((LayerMask)v).value.ToString();
        if (v is string) return "\"" + v + "\"";
        // Delegates show only how many handlers they hold.
        if (v is Delegate) return "(" + ((Delegate)v).GetInvocationList().Length + " handlers)";
        // Strings are enumerable too, which is why they are handled above. Collections nest at
        // most three levels; deeper ones fall through to ToString.
        if (v is IEnumerable && depth < 3)
            return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(o => Fmt(o, depth + 1))) + "]";
        var type = v.GetType();
        // Only reference types marked [Serializable] print their public fields in braces; structs
        // other than Vector3 and LayerMask use ToString.
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && depth < 3)
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + " " + Fmt(f.GetValue(v), depth + 1))) + "}";
        return v.ToString();
    }
}
