// Stand-in for the component framework (namespace ETModel): entities, components, object systems,
// the event system, the log and the JSON helper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace ETModel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ObjectSystemAttribute : Attribute
    {
    }

    public interface IObjectSystem
    {
        Type Type { get; }
        void Run(object self);
    }

    public abstract class AwakeSystem<T> : IObjectSystem
    {
        public Type Type => typeof(T);
        public void Run(object self) => Awake((T)self);
        public abstract void Awake(T self);
    }

    public abstract class UpdateSystem<T> : IObjectSystem
    {
        public Type Type => typeof(T);
        public void Run(object self) => Update((T)self);
        public abstract void Update(T self);
    }

    public abstract class DestroySystem<T> : IObjectSystem
    {
        public Type Type => typeof(T);
        public void Run(object self) => Destroy((T)self);
        public abstract void Destroy(T self);
    }

    public sealed class EventSystem
    {
        // System kind (AwakeSystem<>, ...) -> component type -> system.
        readonly Dictionary<Type, Dictionary<Type, IObjectSystem>> systems = new Dictionary<Type, Dictionary<Type, IObjectSystem>>();
        readonly List<Component> updates = new List<Component>();

        /// <summary>Finds every [ObjectSystem] class of the assembly.</summary>
        public void Add(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => !t.IsAbstract && t.GetCustomAttribute<ObjectSystemAttribute>() != null))
            {
                var system = (IObjectSystem)Activator.CreateInstance(type);
                var kind = type.BaseType.GetGenericTypeDefinition();
                if (!systems.TryGetValue(kind, out var byType))
                {
                    systems[kind] = byType = new Dictionary<Type, IObjectSystem>();
                }
                byType[system.Type] = system;
            }
        }

        void Run(Type kind, Component component)
        {
            if (systems.TryGetValue(kind, out var byType) && byType.TryGetValue(component.GetType(), out var system))
            {
                system.Run(component);
            }
        }

        internal void Awake(Component component)
        {
            updates.Add(component);
            Run(typeof(AwakeSystem<>), component);
        }

        internal void Destroy(Component component) => Run(typeof(DestroySystem<>), component);

        /// <summary>Each live component's update system, in the order they were added.</summary>
        public void Update()
        {
            updates.RemoveAll(c => c.IsDisposed);
            foreach (var component in updates.ToArray().Where(c => !c.IsDisposed))
            {
                Run(typeof(UpdateSystem<>), component);
            }
        }
    }

    public class Component : IDisposable
    {
        public Component Parent { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>Runs the destroy system and leaves the parent.</summary>
        public virtual void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Game.EventSystem.Destroy(this);
            (Parent as Entity)?.Remove(this);
        }
    }

    public class Entity : Component
    {
        readonly Dictionary<Type, Component> components = new Dictionary<Type, Component>();

        public long Id { get; set; }

        /// <summary>One per type; runs the awake system.</summary>
        public K AddComponent<K>() where K : Component, new()
        {
            if (components.ContainsKey(typeof(K)))
            {
                throw new Exception($"AddComponent, component already exist, component: {typeof(K).Name}");
            }
            var component = new K { Parent = this };
            components[typeof(K)] = component;
            Game.EventSystem.Awake(component);
            return component;
        }

        public K GetComponent<K>() where K : Component => components.TryGetValue(typeof(K), out var component) ? (K)component : null;

        internal void Remove(Component component) => components.Remove(component.GetType());

        public override void Dispose()
        {
            foreach (var component in components.Values.ToArray())
            {
                component.Dispose();
            }
            base.Dispose();
        }
    }

    public sealed class Scene : Entity
    {
    }

    public static class Game
    {
        static Scene scene;
        static EventSystem eventSystem;

        public static Scene Scene => scene ?? (scene = new Scene());

        public static EventSystem EventSystem => eventSystem ?? (eventSystem = new EventSystem());

        /// <summary>Disposes the scene; the next use starts a new scene and event system.</summary>
        public static void Close()
        {
            scene?.Dispose();
            scene = null;
            eventSystem = null;
        }
    }

    public abstract class AEvent
    {
        public abstract void Run();
    }

    public static class Log
    {
        public static void Debug(string msg) => UnityEngine.Debug.Log(msg);
        public static void Info(string msg) => UnityEngine.Debug.Log(msg);
        public static void Warning(string msg) => UnityEngine.Debug.LogWarning(msg);
        public static void Error(string msg) => UnityEngine.Debug.LogError(msg);
        public static void Error(Exception e) => UnityEngine.Debug.LogError(e.ToString());
    }

    public static class JsonHelper
    {
        public static T FromJson<T>(string str) => JsonConvert.DeserializeObject<T>(str);
    }
}
