// A plain stand-in for the Unity engine: objects, components, transforms and the frame step.
// It is not the engine; it has only what the scripts in src/ call and what the host needs to drive them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject is handled, and at once: a component passed here stays, and child
        /// objects stay in Engine.objects. Unity destroys a given component on its own, and
        /// destroys an object together with its children after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                Engine.objects.Remove(go);
                go.transform.SetParent(null);
            }
        }

        /// <summary>
        /// A component is ignored here, whereas Unity keeps that component's GameObject. Children
        /// are not marked, so LoadScene drops them, while Unity keeps a root's whole hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject go) go.keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Adds the component and calls its Awake at once, as the engine does; fields, if given, sets
        /// what a scene file would hold before Awake.
        /// </summary>
        public T AddComponent<T>(Action<T> fields = null) where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            fields?.Invoke(component);
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => c.behaviour == this && c.method == methodName);
    }

    /// <summary>Position and rotation, local to the parent; no scale.</summary>
    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Keeps the world position and rotation, as the engine's SetParent does by default.</summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Vector3 forward
        {
            get => rotation * new Vector3(0, 0, 1);
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public void LookAt(Vector3 worldPosition) => forward = worldPosition - position;

        /// <summary>Rotates in the object's own space.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    public static class Time
    {
        /// <summary>
        /// This is fixed, so every frame lasts 0.02 s; Unity measures deltaTime each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>The host's side of the stand-in: the live objects, scene loads and the frame step.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes =
            new List<(MonoBehaviour, string, double)>();
        internal static double time;

        /// <summary>Destroys every object not marked DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(Action build)
        {
            objects.RemoveAll(o => !o.keepOnLoad);
            build();
        }

        /// <summary>One frame: Start where due, FixedUpdate, physics, Update, due Invoke calls, LateUpdate.</summary>
        public static void Frame()
        {
            foreach (var behaviour in Behaviours(objects).Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate and physics run exactly once a frame here. Unity runs them as many times
            // as fixed steps fell due, which can be zero.
            Send("FixedUpdate");
            Physics();
            Send("Update");
            foreach (var call in invokes.Where(c => c.due <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (objects.Contains(call.behaviour.gameObject)) Send(call.behaviour, call.method);
            }
            Send("LateUpdate");
            time += Time.deltaTime;
            Input.keysDown.Clear();
            Input.buttonsDown.Clear();
            Input.axes.Clear();
        }

        static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> owners) =>
            owners.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.enabled && objects.Contains(b.gameObject));

        static void Send(string message)
        {
            foreach (var behaviour in Behaviours(objects)) Send(behaviour, message);
        }

        internal static void Send(Component component, string message, params object[] args) =>
            component.GetType()
                .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(component, args);

        /// <summary>Gravity, motion, and the landing on the flat floor tagged "Ground".</summary>
        static void Physics()
        {
            var ground = objects.FirstOrDefault(o => o.CompareTag("Ground"));
            foreach (var body in objects.Select(o => o.GetComponent<Rigidbody>()).Where(rb => rb != null).ToList())
            {
                body.linearVelocity.y -= 9.81f * Time.fixedDeltaTime;
                var position = body.position + body.linearVelocity * Time.fixedDeltaTime;
                var onGround = ground != null && position.y <= ground.transform.position.y;
                if (onGround)
                {
                    position.y = ground.transform.position.y;
                    body.linearVelocity.y = 0;
                }
                body.position = position;
                if (onGround && !body.grounded)
                {
                    foreach (var behaviour in Behaviours(new[] { body.gameObject }))
                        Send(behaviour, "OnCollisionEnter", new Collision { gameObject = ground });
                }
                body.grounded = onGround;
            }
        }
    }
}
