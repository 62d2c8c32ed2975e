using System;
using UnityEngine;

namespace Util.Unity
{
    public static class TransformHelper
    {
        /// <summary>
        /// Calls action on each direct child, in order.
        /// </summary>
        public static void TraverseTransform(Transform t, Action<Transform> action)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                action(t.GetChild(i));
            }
        }

        /// <summary>
        /// Destroys every child; the engine removes them at the end of the frame.
        /// </summary>
        public static void CleanChildren(Transform t)
        {
            TraverseTransform(t, (child) => UnityEngine.Object.Destroy(child.gameObject));
        }
    }
}
