/*
 * Thin wrappers over GameObject calls: activating or deactivating an object, destroying it after a
 * delay in seconds, and creating an empty object with a given name.
 */
using UnityEngine;

namespace Util.Unity
{
    public static class GameObjectHelper
    {
        public static void Active(GameObject go)
        {
            go.SetActive(true);
        }

        public static void Deactive(GameObject go)
        {
            go.SetActive(false);
        }

        public static void Destroy(GameObject go, float delay)
        {
            Object.Destroy(go, delay);
        }

        public static GameObject Create(string name)
        {
            return new GameObject(name);
        }
    }
}
