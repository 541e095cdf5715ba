// Stand-in for Unity's input, camera, animator, audio, particles, lights, wind, text mesh, renderer and gizmos.
// Input and the animator's current state are set by the host; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Space, Alpha1, Alpha2, Q, E }

    public static class Input
    {
        static bool mouse, mouseBefore;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Only button 0 is ever reported; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse && !mouseBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouse && mouseBefore;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
        /// <summary>
        /// Only the name Jump is answered, from Space, and any other name gives false. Unity reads
        /// buttons and axes from the Input Manager and throws ArgumentException for a name not set
        /// up there, where GetAxis here returns 0.
        /// </summary>
        public static bool GetButton(string buttonName) => buttonName == "Jump" && GetKey(KeyCode.Space);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        // Host: the left button, keys and axes as they stand from the next frame on.
        public static void SetMouseButton(bool held) => mouse = held;
        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame() { mouseBefore = mouse; keysBefore.Clear(); keysBefore.UnionWith(keys); }
        internal static void Reset() { mouse = mouseBefore = false; keys.Clear(); keysBefore.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // A perspective view of Screen's size, from the camera's position.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float x = (pos.x / Screen.width * 2 - 1) * t * Screen.width / Screen.height, y = (pos.y / Screen.height * 2 - 1) * t;
            // The ray starts at the camera's position; Unity starts it on the near clip plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name, tag;
        public bool IsName(string n) => n == name;
        public bool IsTag(string t) => t == tag;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        AnimatorStateInfo state;

        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;

        // Host: the state that the controller would be playing.
        public void SetState(string name, string tag) => state = new AnimatorStateInfo { name = name, tag = tag };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public enum WindZoneMode { Directional, Spherical }

    public class WindZone : Component
    {
        public WindZoneMode mode;
        public float radius = 20, windMain = 1, windTurbulence = 1, windPulseMagnitude = 0.5f, windPulseFrequency = 0.01f;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        // Each copy of an object gets a material of its own.
        internal override void Copied() => material = new Material { color = material.color, name = material.name };
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
