/*
 * Wraps the lobby's home panel, found by its path in the scene hierarchy. Awake binds the panel's
 * Start button to the OnStart callback, Show and Hide toggle the panel, and Destroy does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Util.Unity;

namespace ETModel
{
    [ObjectSystem]
    public class HomePageDestroySystem : DestroySystem<HomePage>
    {
        public override void Destroy(HomePage self)
        {
            self.Destroy();
        }
    }

    public class HomePage : Component
    {
        public Action OnStart;

        private GameObject Go;

        public void Awake()
        {
            Go = GameObject.Find("Global/UI/LobbyCanvas/HomePage");
            // The lambda reads OnStart when the button is clicked, so handlers attached after
            // Awake still fire; with none attached the click is ignored.
            Go.transform.Find("Start").GetComponent<Button>().onClick.AddListener(()=> { OnStart?.Invoke(); });
        }

        public void Destroy()
        {
        }

        public void Show()
        {
            GameObjectHelper.Active(Go);
        }

        public void Hide()
        {
            GameObjectHelper.Deactive(Go);
        }
    }
}
