/*
 * Drives the demo scene from standard input. Main builds the scene, runs one frame so every
 * script's Start and first steps have run, then parses one command a line. Global commands go to
 * Frames or to Input; the rest act on the first scene object with the given name. Held commands
 * live in a dictionary that Frames replays before every frame, and the frame counter keeps
 * counting across commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part: builds the demo scene, runs its first frame, then takes one command a line
/// from standard input and runs frames of 1/60 s.
/// </summary>
public static class Program {
    private const float FrameTime = 1f / 60;
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    // Messages sent before every frame, by "OBJECT METHOD".
    private static readonly Dictionary<string, string[]> held = new Dictionary<string, string[]>();
    private static int frame;
    private static readonly string[] objectCommands = { "press", "release", "send", "hold", "velocity", "show" };

    public static void Main() {
        Console.WriteLine("Demo scene open. Commands: frames N | key KEY | axis NAME VALUE | button NAME 0|1 |"
            + " press OBJECT X Y | release OBJECT | send OBJECT METHOD [ARG] | hold OBJECT METHOD [ARG] |"
            + " velocity OBJECT X Y Z | show OBJECT");
        new DemoScene();
        Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try {
                Run(words);
            } catch (Exception e) {
                // As in Unity, a failing command or script is reported and the program goes on.
                Console.WriteLine("Could not do \"" + line + "\": " + e.Message);
            }
        }
    }

    private static void Run(string[] words) {
        switch (words[0]) {
            case "frames": Frames(int.Parse(words[1])); return;
            // Case is ignored, so "key f" presses KeyCode.F. The key counts as down only during
            // the next frame, because each frame ends by clearing it.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1], true)); return;
            case "axis": Input.SetAxis(words[1], Number(words[2])); return;
            case "button": Input.SetButton(words[1], words[2] != "0"); return;
        }
        if (Array.IndexOf(objectCommands, words[0]) < 0) {
            Console.WriteLine("Unknown command " + words[0]);
            return;
        }
        // The first object of that name in scene order. The shell prefab is not in the scene, so
        // only its clones can be reached, as shell(Clone).
        GameObject target = FrameLoop.scene.Find(go => go.name == words[1]);
        if (target == null) {
            Console.WriteLine("No object named " + words[1]);
            return;
        }
        PointerEventData pointer = new PointerEventData();
        switch (words[0]) {
            case "press":
                pointer.position = new Vector2(Number(words[2]), Number(words[3]));
                // Every component with a pointer-down handler gets the same position. For example,
                // "press steeringWheel 250 150" gives the wheel at x 200 a steer of (250 - 200) /
                // 100 = 0.5.
                foreach (IPointerDownHandler control in target.GetComponents<IPointerDownHandler>()) control.OnPointerDown(pointer);
                break;
            case "release":
                foreach (IPointerUpHandler control in target.GetComponents<IPointerUpHandler>()) control.OnPointerUp(pointer);
                break;
            case "send": Send(target, words); break;
            case "hold":
                // An older hold of the same object and method is dropped first. Without an
                // argument the command only ends the hold; with one it is stored as a send
                // command, so "hold car OnAccelerate 1" sends 1 every frame.
                held.Remove(words[1] + " " + words[2]);
                if (words.Length > 3) held.Add(words[1] + " " + words[2], new[] { "send", words[1], words[2], words[3] });
                break;
            case "velocity":
                target.GetComponent<Rigidbody>().velocity = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                break;
            case "show": Show(target); break;
        }
    }

    private static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            // Held sends run before the frame, so their values are in place when the scripts'
            // steps read them.
            foreach (string[] words in held.Values) Run(words);
            FrameLoop.Frame(FrameTime);
            frame++;
        }
        Console.WriteLine("frame " + frame);
    }

    // The argument takes the type of the receiving method's parameter; a Vector2 is written X,Y.
    private static void Send(GameObject target, string[] words) {
        object arg = null;
        // Each component with a one-parameter method of that name sets arg, so the last such
        // component decides its type. Without a fourth word, arg stays null.
        foreach (Component c in target.GetComponents<Component>()) {
            MethodInfo m = c.GetType().GetMethod(words[2], AnyInstance);
            if (words.Length < 4 || m == null || m.GetParameters().Length != 1) continue;
            Type type = m.GetParameters()[0].ParameterType;
            string[] parts = words[3].Split(',');
            // "0.5,-1" gives Vector2(0.5, -1). Any other type goes through Convert.ChangeType, so
            // "1" becomes 1f for a float parameter.
            arg = type == typeof(Vector2) ? new Vector2(Number(parts[0]), Number(parts[1]))
                : Convert.ChangeType(words[3], type, CultureInfo.InvariantCulture);
        }
        target.SendMessage(words[2], arg);
    }

    // The pose, whether the object is active, and every field of each of its components.
    private static void Show(GameObject target) {
        Console.WriteLine(target.name + ": active " + target.activeSelf + ", position " + target.transform.position
            + ", rotation " + target.transform.rotation);
        foreach (Component c in target.GetComponents<Component>()) {
            if (c is Transform) continue;
            List<string> fields = new List<string>();
            // Walks from the component's own class up to, but not including, Component, so the
            // engine fields owner, started, name and destroyed are left out.
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly)) {
                    fields.Add(f.Name + " " + Format(f.GetValue(c)));
                }
            }
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", fields));
        }
    }

    private static string Format(object value) {
        if (value == null) return "null";
        if (value is float number) return number.ToString("0.###", CultureInfo.InvariantCulture);
        // A string is an IEnumerable of chars, so it is tested here first. Arrays and lists print
        // their items, so multGear shows as [-20, 0, 20, 14, 10, 7, 5].
        if (value is string || !(value is IEnumerable)) return value.ToString();
        List<string> items = new List<string>();
        foreach (object item in (IEnumerable)value) items.Add(Format(item));
        return "[" + string.Join(", ", items) + "]";
    }

    private static float Number(string text) {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
