// Stand-in for the Unity engine (not Unity itself): plain physics, the animator, events, pointer
// input and the attributes the scripts carry. No forces are integrated and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider : Component {
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public Vector3 centerOfMass;

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

        // Nothing is simulated, so there is nothing to pause.
        public void Sleep() { }
        public void WakeUp() { }

        // An impulse changes the velocity at once, for a body of mass 1; the force is in the body's
        // own axes.
        public void AddRelativeForce(Vector3 force, ForceMode mode) {
            velocity = velocity + transform.rotation * force;
        }
    }

    public class WheelCollider : Collider {
        public float steerAngle;
        public float motorTorque;
        public float brakeTorque;

        public void GetWorldPose(out Vector3 position, out Quaternion rotation) {
            position = transform.position;
            rotation = transform.rotation;
        }
    }

    // The ground is y = 0: a move stops there, and is grounded.
    public class CharacterController : Collider {
        private bool grounded;

        public bool isGrounded { get { return grounded; } }

        public void Move(Vector3 motion) {
            Vector3 position = transform.position + motion;
            grounded = position.y <= 0;
            if (grounded) position.y = 0;
            transform.position = position;
        }
    }

    public static class Physics {
        private static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2) {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) {
            return ignored.Contains((collider1, collider2));
        }
    }

    // Keeps its parameters; there are no animations to play.
    public class Animator : Component {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute {
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0> {
        private UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) { listeners += call; }

        public void Invoke(T0 arg0) {
            if (listeners != null) listeners(arg0);
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }
}

// DemoSwitcherUnity imports these and uses nothing of them; a namespace reaches another assembly
// only through a type in it.
namespace UnityEngine.UI {
    internal static class Namespace { }
}

namespace UnityEngine.SceneManagement {
    internal static class Namespace { }
}
