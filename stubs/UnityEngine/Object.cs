// Stand-in for the Unity engine (not Unity itself): objects and components, only as far as the
// scripts, the example and the tests use them.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // False for null and for destroyed objects, as in Unity.
        public static implicit operator bool(Object obj) {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public override string ToString() {
            return name + " (" + GetType().Name + ")";
        }

        // A copy of the object and its components at the given pose, in the scene.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component clone = (Component)c.MemberwiseClone();
                clone.started = false;
                copy.Attach(clone);
            }
            copy.SetActive(source.activeSelf);
            return copy;
        }

        // A component leaves its object, an object leaves the scene, at the end of the frame.
        public static void Destroy(Object obj) {
            obj.destroyed = true;
            if (obj is GameObject go) {
                foreach (Component c in go.components) c.destroyed = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> found = new List<T>();
            foreach (GameObject go in FrameLoop.scene) {
                if (go && go.activeSelf) found.AddRange(go.GetComponents<T>());
            }
            return found.ToArray();
        }
    }

    public class Component : Object {
        internal GameObject owner;
        internal bool started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() {
            return owner.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
    }

    public class Transform : Component {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        // There are no parents here, so local and world positions are the same.
        public Vector3 localPosition { get { return position; } set { position = value; } }
        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name) {
            this.name = name;
            Attach(new Transform());
            FrameLoop.scene.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }

        public void SetActive(bool value) {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c) {
            c.owner = this;
            c.name = name;
            components.Add(c);
        }

        public T GetComponent<T>() {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            foreach (Component c in components) {
                if (c is T t && c) found.Add(t);
            }
            return found.ToArray();
        }

        // Calls the method of that name, public or not, on each component that has it.
        public void SendMessage(string methodName, object value = null,
                SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool received = false;
            foreach (Component c in components.ToArray()) {
                MethodInfo m = c.GetType().GetMethod(methodName, FrameLoop.AnyInstance);
                if (m == null || !c || m.GetParameters().Length > 1) continue;
                object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }
}
