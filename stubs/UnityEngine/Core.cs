// Stand-in for UnityEngine's value types, math, curves, logging, time, camera, sprite, canvas group and
// inspector attributes: only what the module and its host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_x, float p_y) { x = p_x; y = p_y; }

        public static Vector2 zero => new(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);

        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }

        public static Vector3 one => new(1, 1, 1);
    }

    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int p_x, int p_y) { x = p_x; y = p_y; }

        public static Vector2Int one => new(1, 1);
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float p_x, float p_y, float p_width, float p_height) { x = p_x; y = p_y; width = p_width; height = p_height; }

        public bool Contains(Vector2 p_point) => p_point.x >= x && p_point.x < x + width && p_point.y >= y && p_point.y < y + height;
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        // Halves round to the even neighbour, as the engine does.
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
    }

    public static class Random
    {
        private static readonly System.Random _random = new();

        /// <summary>
        /// Whole numbers from min included to max excluded.
        /// </summary>
        public static int Range(int p_min, int p_max) => p_max <= p_min ? p_min : _random.Next(p_min, p_max);
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float p_time, float p_value) { time = p_time; value = p_value; }
    }

    /// <summary>
    /// Evaluates as straight lines between keys, held flat before the first and after the last.
    /// </summary>
    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] p_keys) => keys = p_keys.OrderBy(x => x.time).ToArray();

        public Keyframe[] keys { get; }

        /// <summary>
        /// Unity interpolates between keys along curves shaped by each key's tangents; this stub
        /// has no tangents and draws straight lines, so between keys its values differ from Unity's
        /// except where Unity's segment happens to be straight.
        /// </summary>
        public float Evaluate(float p_time)
        {
            if (keys.Length == 0) return 0f;
            if (p_time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (p_time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (p_time - a.time) / (b.time - a.time);
                }
            }
            return keys[^1].value;
        }
    }

    public enum LogType { Error }

    public static class Application
    {
        public delegate void LogCallback(string p_condition, string p_stackTrace, LogType p_type);

        public static event LogCallback logMessageReceived;

        internal static void Log(object p_message, LogType p_type)
        {
            Console.Error.WriteLine($"[{p_type}] {p_message}");
            logMessageReceived?.Invoke(p_message?.ToString(), Environment.StackTrace, p_type);
        }
    }

    public static class Debug
    {
        public static void LogError(object p_message) => Application.Log(p_message, LogType.Error);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>
    /// The main camera is the first enabled camera on an active object.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> _enabled = new();

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub has no tags and
        /// returns any enabled camera, the earliest enabled first.
        /// </summary>
        public static Camera main => _enabled.FirstOrDefault(x => x);

        private void OnEnable() => _enabled.Add(this);

        private void OnDisable() => _enabled.Remove(this);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float p_min, float p_max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float p_min) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float p_height = 8f) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string p_tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type p_type, Type p_type2 = null, Type p_type3 = null) => Types = new[] { p_type, p_type2, p_type3 };

        public Type[] Types { get; }
    }

    /// <summary>
    /// Sets a serialized field by name, as the engine fills [SerializeField] and [OdinSerialize]
    /// fields from assets; used by the start and the tests.
    /// </summary>
    public static class InspectorFields
    {
        public static T Set<T>(T p_target, string p_field, object p_value)
        {
            for (Type type = p_target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(p_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(p_target, p_value);
                    return p_target;
                }
            }
            throw new MissingFieldException(p_target.GetType().Name, p_field);
        }
    }
}
