/*
 * Wraps an IEnumerator in its own GameObject carrying a Coroutine behaviour, so each one can be
 * started, paused and cancelled on its own. CoroutineHelper.Get creates and configures that object
 * without starting it, while Run also starts it. DoRun waits for the wrapped enumerator, then
 * calls OnComplete and, when DestroyedOnComplete is set, destroys the host object. Cancel skips
 * OnComplete but still destroys it, and with the defaults the object survives scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Util.Unity
{
    public static class CoroutineHelper
    {
        public static Coroutine Get(IEnumerator func, Action onComplete = null, bool dontDestroyOnLoad = true, bool destroyedOnComplete = true)
        {
            Coroutine coroutine = new GameObject("Coroutine").AddComponent<Coroutine>();
            coroutine.Set(new Coroutine.CoroutineData()
            {
                Func = func,
                OnComplete = onComplete,
                DontDestroyOnLoad = dontDestroyOnLoad,
                DestroyedOnComplete = destroyedOnComplete,
            });
            return coroutine;
        }

        public static Coroutine Run(IEnumerator func, Action onComplete = null, bool dontDestroyOnLoad = true, bool destroyedOnComplete = true)
        {
            Coroutine coroutine = CoroutineHelper.Get(func, onComplete, dontDestroyOnLoad, destroyedOnComplete);
            coroutine.Run();
            return coroutine;
        }
    }

    public class Coroutine : MonoBehaviour
    {
        public bool HasRun { get; private set; }
        private CoroutineData Data;
        private IEnumerator Func;

        public class CoroutineData
        {
            public IEnumerator Func;
            public Action OnComplete;
            public bool DontDestroyOnLoad = true;
            public bool DestroyedOnComplete = true;
        }

        /// <summary>
        /// Set must come before Run, Pause or Cancel, since all of them read Data.
        /// </summary>
        public void Set(CoroutineData data)
        {
            Data = data;
            if(Data.DontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// 协程开始
        /// </summary>
        public void Run()
        {
            this.Resume();
        }

        /// <summary>
        /// 强行结束协程
        /// </summary>
        public void Cancel()
        {
            Pause();
            Finish();
        }

        /// <summary>
        /// 暂停协程
        /// </summary>
        public void Pause()
        {
            // Stopping both the wrapped enumerator and all coroutines ends the outer DoRun as
            // well. A later Resume starts a new DoRun that continues the same enumerator from its
            // last yield, not from the beginning.
            StopCoroutine(Data.Func);
            StopAllCoroutines();
            HasRun = false;
        }

        /// <summary>
        /// 重启协程
        /// </summary>
        public void Resume()
        {
            // HasRun prevents a second DoRun while one is active, so calling Run twice starts the
            // work only once.
            if(!HasRun)
            {
                StartCoroutine(DoRun());
                HasRun = true;
            }
        }

        private void Finish()
        {
            if(Data.DestroyedOnComplete)
            {
                Destroy(gameObject);
            }
        }

        private IEnumerator DoRun()
        {
            yield return StartCoroutine(Data.Func);
            Data.OnComplete?.Invoke();
            Finish();
        }
    }
}
