// Stand-in for the Unity engine (not Unity itself): the frame loop, time, input and the log.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    // The host's part of the engine: the objects of the scene, and the frames that run their scripts.
    public static class FrameLoop {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly string[] steps = { "FixedUpdate", "Update", "LateUpdate" };

        public static readonly List<GameObject> scene = new List<GameObject>();

        // An empty scene and no input held.
        public static void Reset() {
            scene.Clear();
            Input.Reset();
        }

        // Start once before a script's first frame, then each step on the scripts of active
        // objects; destroyed objects and components go at the end.
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>()) {
                if (!script.started) {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (string step in steps) {
                foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>()) {
                    if (script.started && script && script.gameObject.activeSelf) Call(script, step);
                }
            }
            scene.RemoveAll(go => !go);
            foreach (GameObject go in scene) go.components.RemoveAll(c => !c);
            Input.EndFrame();
        }

        private static void Call(MonoBehaviour script, string method) {
            MethodInfo m = script.GetType().GetMethod(method, AnyInstance, Type.EmptyTypes);
            if (m != null) m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { F, R }

    // Reads what the host has set; a key down lasts one frame.
    public static class Input {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        // No smoothing here: the axis is what the host set.
        public static float GetAxis(string axisName) {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName) {
            float value;
            axes.TryGetValue(axisName, out value);
            return value;
        }

        public static bool GetButton(string buttonName) {
            return buttons.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key) {
            return keysDown.Contains(key);
        }

        public static void SetAxis(string axisName, float value) {
            axes[axisName] = value;
        }

        public static void SetButton(string buttonName, bool held) {
            if (held) buttons.Add(buttonName); else buttons.Remove(buttonName);
        }

        public static void PressKey(KeyCode key) {
            keysDown.Add(key);
        }

        internal static void EndFrame() {
            keysDown.Clear();
        }

        internal static void Reset() {
            axes.Clear();
            buttons.Clear();
            keysDown.Clear();
        }
    }

    public static class Debug {
        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class Application {
        public static string loadedLevelName { get; private set; }

        // There are no scenes here: the level asked for is recorded and told.
        public static void LoadLevel(string name) {
            loadedLevelName = name;
            Console.WriteLine("LoadLevel \"" + name + "\": recorded; there are no scenes to load");
        }
    }
}
