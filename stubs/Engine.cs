// Stand-ins for the rest of the Unity API that the scripts call: the Inspector attributes, the
// coroutine wait instructions, Input, Application and SceneManager, UnityEvent, and DOTween's
// DOPunchScale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> down = new HashSet<string>(), pressed = new HashSet<string>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        /// <summary>Host side: holds an axis at a value.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        /// <summary>Host side: the button is down during the next frame.</summary>
        public static void Press(string buttonName) => pressed.Add(buttonName);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            NextFrame();
            down.Clear();
        }
    }

    public static class Application
    {
        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.loadedScene };
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace DG.Tweening
{
    using UnityEngine;

    public class Tween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        Transform target;
        Vector3 start, punch;
        float duration, elasticity, elapsed;
        int vibrato;

        internal static Tween Punch(Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            var tween = new Tween { target = target, start = target.localScale, punch = punch, duration = duration, vibrato = vibrato, elasticity = elasticity };
            active.Add(tween);
            return tween;
        }

        /// <summary>Jumps to the end: the start scale.</summary>
        public void Complete()
        {
            if (active.Remove(this) && target) target.localScale = start;
        }

        internal static void Step()
        {
            foreach (var tween in active.ToArray())
            {
                tween.elapsed += Time.deltaTime;
                if (tween.elapsed >= tween.duration || !tween.target) { tween.Complete(); continue; }
                float p = tween.elapsed / tween.duration, wave = MathF.Sin(p * MathF.PI * tween.vibrato) * (1 - p);
                tween.target.localScale = tween.start + tween.punch * (wave < 0 ? wave * tween.elasticity : wave);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Shakes the scale by punch, vibrato times, fading out, and ends on the start scale.</summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Tween.Punch(target, punch, duration, vibrato, elasticity);
    }
}
