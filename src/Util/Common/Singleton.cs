/*
 * Provides two lazily created singleton bases. Singleton<T> builds a plain T with its
 * parameterless constructor on the first Get. MonoSingleton<T> first searches the scene for an
 * existing T and otherwise creates a new GameObject carrying T that survives scene loads. Each
 * closed generic type keeps its own static instance.
 */
using Util.Unity;
using UnityEngine;

namespace Util.Common
{
    #region 单例

    /// <summary>
    /// 单例基类，T需要有公有的无参构造方法
    /// </summary>
    public abstract class Singleton<T> where T : class, new()
    {
        protected static T _Inst = null;

        protected Singleton() { }

        ///<summary> 
        ///获取单例。 
        ///</summary> 
        public static T Get()
        {
            // Created on the first call and reused afterwards; because the static is per T, every
            // derived type gets its own instance.
            if (_Inst == null)
                _Inst = new T();
            return _Inst;
        }
    }

    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        protected static T inst;
        protected MonoSingleton() { }

        #region calls from engine

        ///<summary> 
        ///获取单例。 
        ///</summary> 
        public static T Get()
        {
            if (inst == null)
            {
                inst = FindObjectOfType(typeof(T)) as T;
                if (inst == null)
                {
                    // The new GameObject is named after the type and marked DontDestroyOnLoad; an
                    // instance found in the scene is not marked.
                    inst = GameObjectHelper.Create(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(inst);
                }
            }
            return inst;
        }

        public virtual void Init() { }

        public virtual void Clear() { }

        public static bool IsValid()
        {
            return inst != null;
        }

        void OnApplicationQuit()
        {
            // Clearing on quit makes IsValid return false from then on.
            inst = null;
        }
        #endregion
    }

    #endregion
}
