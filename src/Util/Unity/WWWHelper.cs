using System;
using System.Collections;
using UnityEngine;

namespace Util.Unity
{
    public static class WWWHelper
    {
        /// <summary>
        /// Loads the URL in a coroutine, then calls back with the WWW and the caller's object.
        /// </summary>
        public static void WWWToDo(string url, Action<WWW, object> callback, object obj = null)
        {
            CoroutineHelper.Run(Load(url, callback, obj));
        }

        private static IEnumerator Load(string url, Action<WWW, object> callback, object obj)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                callback(www, obj);
            }
        }
    }
}
