// A plain stand-in for the Unity engine: physics, input, animation, audio, cursor, UI and the rest
// that the scripts call. No rendering and no sound output; the physics is plain (see Engine.Physics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool freezeRotation;
        internal bool grounded;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation => transform.rotation;

        /// <summary>An impulse: the velocity changes by force / mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force / mass;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public enum KeyCode { Plus, KeypadPlus, Minus, KeypadMinus, Escape, Space }

    /// <summary>The host sets what goes down and the axes for one frame; the frame step clears them.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public class Animator : Behaviour
    {
        /// <summary>Triggers set and not yet taken by the host, which plays the state machine's part.</summary>
        public readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => triggers.Add(name);

        public float GetFloat(string name) => floats.GetValueOrDefault(name);

        /// <summary>Moves the parameter toward value by deltaTime / dampTime of the way each call.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) =>
            floats[name] = GetFloat(name) + (value - GetFloat(name)) * Mathf.Min(1f, deltaTime / dampTime);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    public class Camera : Behaviour
    {
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState = CursorLockMode.None;
        public static bool visible = true;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public class SliderEvent
        {
            readonly List<Action<float>> listeners = new List<Action<float>>();

            public void AddListener(Action<float> call) => listeners.Add(call);

            internal void Invoke(float value) => listeners.ForEach(listener => listener(value));
        }

        public readonly SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>Kept within 0..1; the listeners are called when it changes.</summary>
        public float value
        {
            get => current;
            set
            {
                var clamped = Mathf.Clamp(value, 0, 1);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}
