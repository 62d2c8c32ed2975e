using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// The start: the engine runs it on the scene's Global object.
    /// </summary>
    public class Init : MonoBehaviour
    {
        private void Start()
        {
            Game.EventSystem.Add(typeof(Init).Assembly);
            new Launcher().Run();
        }

        private void Update()
        {
            Game.EventSystem.Update();
        }

        private void OnApplicationQuit()
        {
            Game.Close();
        }
    }
}
