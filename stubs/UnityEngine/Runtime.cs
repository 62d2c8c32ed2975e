// Stand-in for the engine (UnityEngine): log, application paths, JSON, files by URL, placeholder
// resources, audio without output, input, time, screen, camera and 2D raycasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    /// <summary>Prints to standard output and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);

        public static void LogWarning(object message) => Write(message, LogType.Warning);

        public static void LogError(object message) => Write(message, LogType.Error);

        static void Write(object message, LogType type)
        {
            var condition = message?.ToString() ?? "Null";
            Console.WriteLine($"[{type}] {condition}");
            Application.Raise(condition, type == LogType.Error ? Environment.StackTrace : "", type);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static event Action<string, string, LogType> logMessageReceived;

        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>A folder beside the program, made when first asked for.</summary>
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName;
    }

    /// <summary>Public instance fields only, [NonSerialized] left out, enums as numbers.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsDefined(typeof(NonSerializedAttribute))).Cast<MemberInfo>().ToList();
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
    }

    /// <summary>Reads a file:// URL from disk at once.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            try
            {
                text = File.ReadAllText(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get; }
        public string error { get; }
        public bool isDone => true;

        public void Dispose()
        {
        }
    }

    /// <summary>The game's art and sound are not in the repo: each load is a blank placeholder named after the path.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps what plays; no sound is made.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public static class Input
    {
        internal static bool down;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>A portrait phone.</summary>
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    /// <summary>Orthographic, looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Any enabled camera on an active object qualifies here; Unity's Camera.main takes the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera's own z and ignores its rotation, while Unity starts an
            // orthographic ray on the near clip plane and follows the camera's orientation.
            var p = transform.position;
            var x = p.x + (position.x / Screen.width - 0.5f) * 2f * HalfWidth;
            var y = p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Ray(new Vector3(x, y, p.z), new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            var x = ((position.x - p.x) / (2f * HalfWidth) + 0.5f) * Screen.width;
            var y = ((position.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height;
            return new Vector3(x, y, position.z - p.z);
        }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        /// <summary>The built-in names, then each new name gets the next user layer from 8.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added here and given a new layer, while Unity returns -1 for a
            // layer name the project does not define.
            if (!names.Contains(layerName))
            {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }
    }

    /// <summary>Axis-aligned at the transform's position; rotation is not taken into account.</summary>
    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Transform transform => collider?.transform;
        public BoxCollider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The nearest enabled BoxCollider2D of an active object on a layer in the mask; an origin inside
        /// a box hits it at distance 0, and a zero direction only tests the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var length = direction.magnitude;
            var d = length > 0 ? direction / length : Vector2.zero;
            var best = new RaycastHit2D();
            var bestT = float.PositiveInfinity;
            foreach (var box in Engine.Live<BoxCollider2D>().Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                Vector2 center = box.transform.position;
                var t = Enter(new[] { origin.x, origin.y }, new[] { d.x, d.y }, new[] { center.x + box.offset.x, center.y + box.offset.y }, new[] { box.size.x / 2, box.size.y / 2 });
                if (t.HasValue && t.Value <= distance && t.Value < bestT)
                {
                    bestT = t.Value;
                    best = new RaycastHit2D { collider = box, point = new Vector2(origin.x + d.x * t.Value, origin.y + d.y * t.Value) };
                }
            }
            return best;
        }

        static float? Enter(float[] origin, float[] direction, float[] center, float[] half)
        {
            float enter = 0f, leave = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float min = center[i] - half[i], max = center[i] + half[i];
                if (direction[i] == 0)
                {
                    if (origin[i] < min || origin[i] > max)
                    {
                        return null;
                    }
                    continue;
                }
                float a = (min - origin[i]) / direction[i], b = (max - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            return enter <= leave ? enter : (float?)null;
        }
    }

    /// <summary>Holds the body's state; nothing is simulated.</summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public Vector2 velocity;
        public float rotation;
        public float angularVelocity;
    }

    public class Collider : Component
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;
    }
}
