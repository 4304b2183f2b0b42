// Plain stand-in for the Unity engine's built-in components, time, input, cursor, log and
// attributes (UnityEngine). Nothing is drawn, heard or simulated beyond what src/ reads back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        internal static double time, unscaledTime;
    }

    /// <summary>
    /// Only these keys exist, unlike Unity's full KeyCode, so parsing any other key name fails.
    /// </summary>
    public enum KeyCode
    {
        None, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector2 mouseDelta;

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown => keys.Count > 0;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => keys.Contains(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName) => axisName switch
        {
            "Mouse X" => mouseDelta.x,
            "Mouse Y" => mouseDelta.y,
            _ => throw new ArgumentException($"Input Axis {axisName} is not setup."),
        };
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>
    /// The type is ignored: AddComponent here never adds the required component, while Unity adds
    /// it.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>Perspective, 60 degrees of vertical field of view, on a 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled camera on any active object; Unity's Camera.main also requires
        /// the MainCamera tag, which this stub ignores.
        /// </summary>
        public static Camera main =>
            Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>())
                .FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float tan = MathF.Tan(MathF.PI / 6);
            float x = (position.x / 960 - 1) * tan * 1920 / 1080, y = (position.y / 540 - 1) * tan;
            return transform.position + transform.rotation * new Vector3(x * position.z, y * position.z, position.z);
        }
    }

    public enum ForceMode { Impulse }

    /// <summary>Plain physics of a unit mass: velocity, spin and gravity, no collisions.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        internal Vector3 velocity, angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;

        internal void Simulate(float deltaTime)
        {
            if (useGravity) velocity += new Vector3(0, -9.81f * deltaTime, 0);
            transform.position += velocity * deltaTime;
            transform.rotation = Quaternion.Euler(angularVelocity * (deltaTime * 180 / MathF.PI)) * transform.rotation;
        }
    }

    /// <summary>Plays no animation and moves no bones; it keeps the look-at it was fed.</summary>
    public class Animator : Behaviour
    {
        internal float lookAtWeight;
        internal Vector3 lookAtPosition;

        public void Play(string stateName) { }
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true from then on; in Unity a non-looping system stops playing once it
        /// has run its course.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object { }

    /// <summary>No sound device here: nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }
}
