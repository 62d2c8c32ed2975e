using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Util.Unity
{
    /// <summary>
    /// One timer per key.
    /// </summary>
    public static class UnityTimerManager
    {
        private static Dictionary<string, UnityTimer> Timers = new Dictionary<string, UnityTimer>();

        public static UnityTimer Get(string key)
        {
            if (!Timers.ContainsKey(key))
            {
                Timers.Add(key, new UnityTimer());
            }
            return Timers[key];
        }
    }

    public class UnityTimer
    {
        private Coroutine Running;

        /// <summary>
        /// Calls action once after that many seconds; a new Wait replaces the one still pending.
        /// </summary>
        public void Wait(float seconds, Action action)
        {
            if (Running != null)
            {
                Running.Cancel();
            }
            Running = CoroutineHelper.Run(DoWait(seconds), action);
        }

        private IEnumerator DoWait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }
    }
}
