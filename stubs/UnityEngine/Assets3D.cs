// Stand-in of the Unity engine (UnityEngine): 3D, audio, effects and IMGUI hold their data; nothing is drawn or heard (a Microphone records silence).
// An Animation plays a clip for its length on the one clock (stepped each frame by Engine, firing the clip's
// AnimationEvents by SendMessage), its default clip at its first frame if playAutomatically; on a placeholder/prefab
// object a clip it lacks is a 1-second placeholder clip.
// A ParticleSystem is alive for its duration after Play (1 s on a placeholder).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Animation and ParticleSystem advance only when IFrameStep.Step is called with a time step;
    /// without those calls no clip ends, no animation event fires and no particle system stops.
    /// </summary>
    internal interface IFrameStep { void Step(float dt); }

    public enum WrapMode { Once = 1 }
    public enum QueueMode { PlayNow = 2 }

    public struct Keyframe
    {
        public float time;
        /// <summary>
        /// The value argument is dropped, unlike Unity's Keyframe, which keeps it in value.
        /// </summary>
        public Keyframe(float time, float value) { this.time = time; }
    }
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    }
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }
    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve.keys != null && curve.keys.Length > 0) length = Math.Max(length == 1f ? 0 : length, curve.keys.Max(k => k.time));
        }
    }
    public sealed class AnimationState
    {
        internal AnimationClip clip;
        internal bool playing;
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    public sealed class Animation : Behaviour, IFrameStep
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public bool playAutomatically { get; set; } = true;
        public AnimationClip clip { get; set; }

        public AnimationState this[string name] { get { return State(name); } }
        AnimationState State(string name)
        {
            if (!states.TryGetValue(name, out var s))
            {
                if (!go.blank) return null;
                s = states[name] = new AnimationState { name = name, clip = new AnimationClip { name = name } };
            }
            return s;
        }
        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, clip = clip };
            if (this.clip == null) this.clip = clip;
        }
        public AnimationClip GetClip(string name) { return State(name)?.clip; }
        public bool isPlaying { get { return states.Values.Any(s => s.playing); } }
        public bool Play(string animation)
        {
            var s = State(animation);
            if (s == null) return false;
            foreach (var o in states.Values) o.playing = false;
            s.time = 0; s.playing = true;
            return true;
        }
        /// <summary>
        /// The named state itself is restarted and returned, whereas Unity's PlayQueued returns a
        /// new duplicate state for the queued play.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue) { return Play(animation) ? State(animation) : null; }
        public void Stop() { foreach (var s in states.Values) { s.playing = false; s.time = 0; } }

        bool started;
        void IFrameStep.Step(float dt)
        {
            if (!started)
            {
                started = true;
                if (playAutomatically && clip != null) { if (!states.ContainsKey(clip.name)) AddClip(clip, clip.name); Play(clip.name); }
            }
            foreach (var s in states.Values.Where(x => x.playing).ToArray())
            {
                float from = s.time, to = s.time + dt * s.speed;
                s.time = to;
                foreach (var e in s.clip.events.Where(e => e.time >= from && (e.time < to || to >= s.clip.length)).ToArray()) // one at the end fires too
                    gameObject.SendMessage(e.functionName, e.stringParameter, e.messageOptions);
                if (s.time >= s.clip.length) { s.playing = false; s.time = 0; }
            }
        }
    }

    public sealed class ParticleSystem : Component, IFrameStep
    {
        float age = -1f;
        /// <summary>
        /// The duration is fixed at 5 seconds on a real object, Unity's default for a new system,
        /// whatever the system was set to.
        /// </summary>
        public float duration { get { return go.blank ? 1f : 5f; } }
        public bool loop { get; set; }
        public float startSize { get; set; } = 1f;
        public bool isPlaying { get { return age >= 0 && (loop || age < duration); } }
        public void Play() { age = 0; }
        public bool IsAlive() { return isPlaying; }
        void IFrameStep.Step(float dt) { if (age >= 0) age += dt; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, whereas Unity
        /// clears it when such a clip ends; nothing is heard.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Nothing is played, and isPlaying is not changed.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
    // No microphone here: the one device records silence (a clip of the length asked, its samples zero).
    public static class Microphone
    {
        static bool recording;
        public static string[] devices { get { return new[] { "silence" }; } }
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = true;
            return AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        }
        public static void End(string deviceName) { recording = false; }
        public static bool IsRecording(string deviceName) { return recording; }
    }

    public struct Ray { }
    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }
    public static class Physics
    {
        // nothing is hit: there is no geometry
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
    }
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }
    public class Renderer : Component
    {
        /// <summary>
        /// The same array comes back on each read, while Unity's materials getter returns a new
        /// array of instanced materials.
        /// </summary>
        public Material[] materials { get; set; } = { new Material() };
    }
    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// The position is ignored and the ray is empty, unlike Unity, which casts a ray through
        /// that screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
        // no projection: world units are pixels, the camera's position is the screen's centre
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position;
            return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
        }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    // asset bundles hold their assets as Resources does (prefab files, text files, placeholders)
    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path) { return System.IO.File.Exists(path) ? new AssetBundle { name = path } : null; }
        public Object Load(string name) { return Resources.Load(name); }
        public Object Load(string name, Type type) { return Resources.Load(name, type); }
        public ResourceRequest LoadAsync(string name, Type type) { return new ResourceRequest { asset = Load(name, type) }; }
        /// <summary>
        /// Does nothing, while Unity frees the bundle here.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // Android bridge: there is no Java VM; a static field read gives an object of the field's name
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
        }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    // IMGUI: the player runs each active behaviour's OnGUI for a dump (each window, button and label a line, under "GUI")
    // and for "click GUI/WINDOW/BUTTON" (that button, or "GUI/BUTTON" outside a window, answers true once); nothing is drawn
    public sealed class GUIContent { public string text; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
    public sealed class GUIStyle
    {
        public bool richText { get; set; }
        public RectOffset margin { get; set; }
        public FontStyle fontStyle { get; set; }
    }
    public sealed class GUILayoutOption { }
    public static class GUI
    {
        public delegate void WindowFunction(int id);
        internal static System.Text.StringBuilder output;
        internal static int depth;
        internal static string window, click;
        internal static bool clicked;
        internal static void Line(string text) { if (output != null) output.Append(' ', depth * 2).Append(text).Append('\n'); }
        internal static bool Pressed(string text)
        {
            Line(text + " Button");
            if (click == null || click != (window == null ? text : window + "/" + text)) return false;
            click = null; clicked = true;
            return true;
        }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Line(text);
            var outer = window; window = text; depth++;
            try { func(id); } finally { depth--; window = outer; }
            return clientRect;
        }
        public static void DragWindow(Rect position) { }
        public static bool Button(Rect position, string text) { return Pressed(text); }
    }
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Line("Label \"" + (content.text ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\""); }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>
        /// The position comes back unchanged, because nothing can scroll here.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
