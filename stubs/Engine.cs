// Plain stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy,
// MonoBehaviour messages and coroutines, and the player's frame loop. Only what lets src/ run; the
// loop and the input setters in Engine are the host's and not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object, or a component of one, compares equal to null.
        static bool Gone(Object o) => o is null || o.destroyed || o is Component c && c.gameObject.destroyed;

        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be destroyed here, since a component fails the cast, while Unity
        /// removes just that component; destruction is also immediate and sends no OnDestroy or
        /// OnDisable, where Unity defers it to the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = (GameObject)obj;
            foreach (var child in go.transform.children.ToList())
                Destroy(child.gameObject);
            go.transform.SetParent(null, false);
            go.destroyed = true;
            Engine.objects.Remove(go);
            Engine.StopInactive();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Activating wakes components not yet awake, but no OnEnable or OnDisable is ever sent
        /// here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Awaken(this);
            else Engine.StopInactive();
        }

        /// <summary>
        /// Matches the whole name only; Unity's Find also reads a name with '/' as a hierarchy
        /// path.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName)
        {
            if (!Engine.Broadcast(this, methodName))
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, body = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal double until;
        internal bool realtime;
        internal int yieldedInFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.ToWorld(localPosition);
            set => localPosition = parent == null ? value : parent.ToLocal(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        Vector3 ToWorld(Vector3 point) => position + rotation * Vector3.Scale(LossyScale, point);

        Vector3 ToLocal(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(rotation) * (point - position), s = LossyScale;
            return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
        }

        Vector3 LossyScale => parent == null ? localScale : Vector3.Scale(parent.LossyScale, localScale);

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    /// <summary>
    /// The host's side of the engine: loads a scene and runs its frames (1/60 s each), with the
    /// input of each frame set by the host. Not a Unity class.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static GameObject clicked;
        static bool loading;
        static int frame;

        /// <summary>
        /// Destroys the previous scene, resets time and input, makes the new scene's objects and
        /// sets their fields (build), then wakes every component of each active object.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (var go in objects) go.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            frame = 0;
            Time.time = Time.unscaledTime = 0;
            Input.mousePosition = Vector3.zero;
            ClearInput();

            loading = true;
            try { build(); }
            finally { loading = false; }

            foreach (var go in objects.Where(g => g.transform.parent == null).ToList())
                Awaken(go);
        }

        public static void Frame()
        {
            frame++;
            Time.unscaledDeltaTime = 1f / 60;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;

            Each("Start");
            // The clicked object gets OnMouseDown whatever the pointer position, with no raycast,
            // so nothing in front of it blocks the click as it would in Unity.
            if (clicked != null && clicked.activeInHierarchy && clicked.GetComponent<Collider>() is { enabled: true })
                Broadcast(clicked, "OnMouseDown");
            Each("Update");

            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && frame > c.yieldedInFrame &&
                    (c.realtime ? Time.unscaledTime : Time.time) >= c.until - 1e-6)
                    Step(c);

            // OnAnimatorIK goes every frame, with layer 0, to each started behaviour on an object
            // with an enabled Animator, though this Animator plays nothing; Unity calls it only
            // for layers with IK Pass on.
            Each("OnAnimatorIK", b => b.GetComponent<Animator>() is { enabled: true }, 0);
            Each("LateUpdate");

            // Bodies move once per frame by that frame's deltaTime, after LateUpdate; Unity steps
            // physics at its fixed timestep in FixedUpdate, before Update.
            foreach (var body in objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).ToList())
                if (body != null && !body.isKinematic)
                    body.Simulate(Time.deltaTime);

            ClearInput();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
                Frame();
        }

        /// <summary>A left click on the object, then one frame.</summary>
        public static void Click(GameObject target)
        {
            clicked = target;
            Input.keys.Add(KeyCode.Mouse0);
            Frame();
        }

        /// <summary>A key (or mouse button) pressed, then one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.keys.Add(key);
            Frame();
        }

        /// <summary>The pointer moved to (x, y) in pixels, then one frame.</summary>
        public static void MoveMouse(float x, float y)
        {
            Input.mouseDelta = new Vector2(x - Input.mousePosition.x, y - Input.mousePosition.y);
            Input.mousePosition = new Vector3(x, y, 0);
            Frame();
        }

        static void ClearInput()
        {
            Input.keys.Clear();
            Input.mouseDelta = default;
            clicked = null;
        }

        // Awake, once, for each component of the object and its children while active; during a
        // scene load it waits until every object is made.
        internal static void Awaken(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awake) continue;
                b.awake = true;
                Send(b, "Awake");
            }
            foreach (var child in go.transform.children.ToList())
                Awaken(child.gameObject);
        }

        // Coroutines stop when their object is destroyed or goes inactive.
        internal static void StopInactive() =>
            coroutines.RemoveAll(c => c.owner == null || !c.owner.gameObject.activeInHierarchy);

        static void Each(string message, Func<MonoBehaviour, bool> also = null, params object[] args)
        {
            foreach (var b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (b.awake && b.enabled && b.gameObject.activeInHierarchy && b.started == (message != "Start") &&
                    (also == null || also(b)))
                {
                    b.started = true;
                    Send(b, message, args);
                }
        }

        internal static bool Broadcast(GameObject go, string message)
        {
            bool received = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                received |= Send(b, message);
            return received;
        }

        // Calls the named method if the behaviour has one; an exception is logged, as Unity does.
        internal static bool Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return false;
            try { method.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        // Runs the coroutine up to its next yield and notes what it waits for.
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.body.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.yieldedInFrame = frame;
            c.realtime = c.body.Current is WaitForSecondsRealtime;
            // Any other yielded value, including null, WaitForEndOfFrame or a nested coroutine,
            // resumes on the next frame; in Unity, yielding a coroutine waits until that one ends.
            c.until = c.body.Current switch
            {
                WaitForSeconds w => Time.time + w.seconds,
                WaitForSecondsRealtime w => Time.unscaledTime + w.seconds,
                _ => 0,
            };
        }
    }
}
