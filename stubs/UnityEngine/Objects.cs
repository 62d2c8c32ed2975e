// Stand-in for the engine (UnityEngine): objects, the hierarchy, components and MonoBehaviour messages.
// No renderer, no physics simulation; only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => o is null || o.destroyed;

        // A destroyed object equals null, as the scripts' `x == null` checks expect.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Clone(original, parent, original.name + "(Clone)");
        }

        /// <summary>
        /// MonoBehaviour copies get no Awake here, and MemberwiseClone copies the started flag, so
        /// a clone of a started behaviour never gets Start; Unity calls Awake on an active clone
        /// and Start on every clone.
        /// </summary>
        static GameObject Clone(GameObject source, Transform parent, string name)
        {
            var go = new GameObject(name) { layer = source.layer };
            go.active = source.active;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = go;
                if (copy is UI.Button button)
                {
                    button.onClick = new Events.UnityEvent();
                }
                go.components.Add(copy);
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, go.transform, child.name);
            }
            return go;
        }

        /// <summary>Done at the end of the frame, or once the delay has passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Engine.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Live<Component>().FirstOrDefault(type.IsInstanceOfType);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var component in go.components.ToArray())
                {
                    DestroyNow(component);
                }
                go.destroyed = true;
                go.transform.SetParent(null, false);
                Engine.roots.Remove(go);
            }
            else if (obj is Component component)
            {
                // OnDestroy is sent below even when the object was never active, while Unity sends
                // it only to objects that have been active; OnDisable, which Unity sends first, is
                // never sent here.
                component.destroyed = true;
                if (!(component is Transform))
                {
                    component.gameObject.components.Remove(component);
                }
                (component as MonoBehaviour)?.Send("OnDestroy");
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here: no OnEnable or OnDisable is sent, and a behaviour added
        /// while the object was inactive never gets Awake, while Unity sends those messages and
        /// runs Awake on first activation.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>A MonoBehaviour added to an object active in the hierarchy gets Awake at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Send("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>A path from a root object; found only when it is active in the hierarchy.</summary>
        public static GameObject Find(string name)
        {
            // A name without '/' is matched against root objects only here; Unity's Find searches
            // every active object in the scene for it.
            var parts = name.Split(new[] { '/' }, 2);
            foreach (var root in Engine.roots.Where(r => r.name == parts[0]))
            {
                var found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal new object MemberwiseClone() => base.MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Gets Awake, Start, Update, OnGUI, OnDestroy and OnApplicationQuit, found by name even when
    /// private, and runs coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Send(string message)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                    return;
                }
            }
        }

        /// <summary>Runs the routine to its first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.routines.RemoveAll(c => c.owner == this && c.routine == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(c => c.owner == this);
        }
    }

    /// <summary>
    /// The handle of a running routine. It resumes after a frame on null, after the time on
    /// WaitForSeconds, when a yielded handle has ended and when a yielded WWW is done.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int frame;
        object wait;
        float due;

        internal bool Ready => frame < Engine.frame && (wait is Coroutine c ? c.done : wait is WWW www ? www.isDone : Engine.time >= due);

        internal void Advance()
        {
            frame = Engine.frame;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            wait = done ? null : routine.Current;
            due = Engine.time + (wait is WaitForSeconds w ? w.seconds : 0f);
            if (done)
            {
                Engine.routines.Remove(this);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Position and rotation only: this stand-in has no scale.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent => parentTransform;

        public void SetParent(Transform value, bool worldPositionStays = true)
        {
            var world = position;
            var worldRotation = rotation;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parentTransform = value;
            if (value != null)
            {
                value.children.Add(this);
            }
            else if (!gameObject.destroyed)
            {
                Engine.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint(localPosition);
            set => localPosition = parent == null ? value : parent.worldToLocalMatrix.MultiplyPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Matrix4x4 localToWorldMatrix => new Matrix4x4(rotation, position);

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 InverseTransformPoint(Vector3 point) => worldToLocalMatrix.MultiplyPoint(point);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A path relative to this transform; inactive children are found too.</summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }
    }

    /// <summary>
    /// The host's side of the stand-in: a console program or a test drives the frames, the input
    /// and the IMGUI clicks through it.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static float time;
        internal static int frame;
        internal static List<string> drawing = new List<string>();
        internal static string guiClicked;
        static string guiToClick;
        static Vector3? press;

        /// <summary>What OnGUI drew in the last frame, one line an item.</summary>
        public static IReadOnlyList<string> GuiLines { get; private set; } = new List<string>();

        /// <summary>Every live component of the given type on an object active in the hierarchy.</summary>
        internal static IEnumerable<T> Live<T>() where T : class
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (!go.activeSelf || go.destroyed)
                {
                    continue;
                }
                foreach (var component in go.components.OfType<T>().ToArray())
                {
                    yield return component;
                }
                for (int i = go.transform.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(go.transform.children[i].gameObject);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().Where(b => b.enabled).ToList();

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>One frame: time, Start, Update, coroutines, OnGUI, due destroys, then input cleared.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.down = press.HasValue;
            Input.mousePosition = press ?? Input.mousePosition;
            press = null;
            guiClicked = guiToClick;
            guiToClick = null;

            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in behaviours.Where(Alive))
            {
                b.Send("Update");
            }

            foreach (var c in routines.ToArray())
            {
                if (!routines.Contains(c))
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(c);
                }
                else if (c.Ready)
                {
                    c.Advance();
                }
            }

            drawing = new List<string>();
            // OnGUI runs once a frame here; Unity calls it at least twice a frame, for the layout
            // and repaint events, and again for input events.
            foreach (var b in Behaviours().Where(Alive))
            {
                b.Send("OnGUI");
            }
            GuiLines = drawing;

            foreach (var due in destroys.Where(d => d.due <= time).ToArray())
            {
                destroys.Remove(due);
                Object.DestroyNow(due.obj);
            }
            Input.down = false;
            guiClicked = null;
        }

        /// <summary>The next frame sees a primary press at this screen point.</summary>
        public static void Press(Vector2 screenPoint)
        {
            press = screenPoint;
        }

        /// <summary>A GUILayout.Button with this label returns true in the next frame.</summary>
        public static void ClickGui(string label)
        {
            guiToClick = label;
        }

        public static void Quit()
        {
            foreach (var b in Behaviours())
            {
                b.Send("OnApplicationQuit");
            }
        }

        /// <summary>An empty scene, for tests.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray())
            {
                Object.DestroyNow(root);
            }
            routines.Clear();
            destroys.Clear();
            press = null;
            guiToClick = null;
            GuiLines = new List<string>();
        }
    }
}
