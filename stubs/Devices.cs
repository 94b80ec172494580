// Stand-ins for Unity's devices: Debug, AudioSource, AudioClip, ParticleSystem, Animator, the
// renderers and UI Text. Each prints one line to the host's console when its state changes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());
        public static void LogWarning(object message) => Host.Print("Warning: " + message);
        public static void LogError(object message) => Host.Print("Error: " + message);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        public bool loop, mute;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing, paused;
        float delay;
        public bool isPlaying => playing;

        public void Play() => PlayDelayed(0);

        /// <summary>Starts the clip after the delay; after a Pause it goes on where it stopped.</summary>
        public void PlayDelayed(float delay)
        {
            if (!paused) time = 0;
            paused = false;
            playing = clip;
            this.delay = delay;
            Host.Print($"{path}: play {clip?.name}" + (delay > 0 ? $" in {delay:0.00} s" : $" from {time:0.00} s") + $", volume {volume:0.00}, pitch {pitch:0.00}");
        }

        public void Pause()
        {
            if (!playing) return;
            playing = false;
            paused = true;
            Host.Print($"{path}: pause {clip.name} at {time:0.00} s");
        }

        public void Stop()
        {
            if (playing || paused) Host.Print($"{path}: stop {clip?.name}");
            playing = paused = false;
            time = 0;
        }

        internal override void Tick()
        {
            if (!playing) return;
            if (delay > 0)
            {
                delay -= Time.deltaTime;
                if (delay <= 0) Host.Print($"{path}: {clip.name} starts");
                return;
            }
            time += Time.deltaTime * Math.Abs(pitch);
            if (time < clip.length) return;
            time = loop ? time % clip.length : 0;
            playing = loop;
            if (!loop) Host.Print($"{path}: {clip.name} ends");
        }
    }

    public class ParticleSystem : Component
    {
        public void Play() => Host.Print($"{path}: particles play at {transform.position}");
        public void Stop() => Host.Print($"{path}: particles stop");
    }

    /// <summary>Plays the clips that the host gives it; their events call methods on its object.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, (float length, (float time, string method)[] events)> clips = new Dictionary<string, (float, (float, string)[])>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] string clip, loopBool;
        [NonSerialized] float clipTime;

        /// <summary>Host side: the clip played under a trigger, bool or state name.</summary>
        public void AddClip(string name, float length, params (float time, string method)[] events) => clips[name] = (length, events);

        void Start(string name, float time, string loopBool)
        {
            clip = clips.ContainsKey(name) ? name : null;
            clipTime = time * (clip == null ? 0 : clips[name].length);
            this.loopBool = loopBool;
        }

        public void SetTrigger(string name)
        {
            Host.Print($"{path}: trigger {name}");
            if (clips.ContainsKey(name)) Start(name, 0, null);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value) return;
            bools[name] = value;
            Host.Print($"{path}: {name} = {value}");
            if (value && clips.ContainsKey(name)) Start(name, 0, name);
            else if (!value && loopBool == name) clip = null;
        }

        public void Play(string state, int layer = -1, float normalizedTime = 0)
        {
            Host.Print($"{path}: play {state} at {normalizedTime}");
            Start(state, normalizedTime, null);
        }

        internal void Animate()
        {
            if (clip == null) return;
            var (length, events) = clips[clip];
            float from = clipTime;
            clipTime += Time.deltaTime;
            foreach (var e in events)
                if (e.time >= from && e.time < clipTime) Host.Message(gameObject, e.method);
            if (clipTime < length) return;
            clipTime = 0;
            if (loopBool == null) clip = null;
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        Material[] mats = new Material[1];

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled != value) Host.Print($"{path}: {(value ? "shown" : "hidden")}"); _enabled = value; }
        }

        public Material sharedMaterial { get => mats[0]; set => mats[0] = value; }
        public Material material { get => mats[0]; set => materials = new[] { value }; }

        public Material[] materials
        {
            get => (Material[])mats.Clone();
            set { mats = (Material[])value.Clone(); Host.Print($"{path}: material {string.Join(", ", mats.Select(m => m?.name))}"); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices, normals;
        public Vector2[] uv;
        public Vector4[] tangents;
        public int[] triangles;
        internal Vector3 min, max;

        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], n = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a);
                for (int k = 0; k < 3; k++) normals[triangles[i + k]] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }

        public void RecalculateBounds()
        {
            min = max = vertices[0];
            foreach (var v in vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string _text = "";
        public string text { get => _text; set { if (_text != value) Host.Print($"{path}: \"{value}\""); _text = value; } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
