using System;
using UnityEngine;
using UnityEngine.UI;

namespace Util.Unity
{
    public static class ButtonHelper
    {
        /// <summary>
        /// The object's Button calls action with the object on each click.
        /// </summary>
        public static void OnClicked(GameObject go, Action<GameObject> action)
        {
            go.GetComponent<Button>().onClick.AddListener(() => action(go));
        }
    }
}
