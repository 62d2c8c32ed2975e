/*
 * Builds the three lobby pages and wires their callbacks into a small navigation flow. Home leads
 * to mode selection, and mode selection either opens the mission list or ends the lobby. The
 * mission list either ends the lobby with a chosen level or returns to mode selection. Choices are
 * written into GameData before Lobby_End is sent, so listeners of that notification can read the
 * chosen mode, level and duration. Each page is added to Game.Scene and hidden right after its
 * callback is attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ETModel
{
    [ObjectSystem]
    public class LobbyAwakeSystem : AwakeSystem<Lobby>
    {
        public override void Awake(Lobby self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class LobbyDestroySystem : DestroySystem<Lobby>
    {
        public override void Destroy(Lobby self)
        {
            self.Destroy();
        }
    }

    public class Lobby : Component, INotificationListener
    {
        private HomePage PageHome;
        private ModePage PageMode;
        private MissionPage PageMission;

        public void Awake()
        {
            PageHome = Game.Scene.AddComponent<HomePage>();
            // PageMode is still null at this point; the lambda reads the field only when clicked,
            // after Awake has assigned it.
            PageHome.OnStart += () =>
            {
                AudioManager.PlaySound("SE_Button");
                PageHome.Hide();
                PageMode.Show();
            };
            PageHome.Hide();

            PageMode = Game.Scene.AddComponent<ModePage>();
            // PageMission is likewise assigned further down and is read only when a mode is
            // chosen.
            PageMode.OnModeSelected += (GameMode mode) =>
            {
                AudioManager.PlaySound("SE_Button");
                PageHome.Hide();
                PageMode.Hide();
                GameData.Mode = mode;
                if (mode == GameMode.Mission)
                {
                    PageMission.Show();
                }
                else
                {
                    if (mode == GameMode.Challenge)
                    {
                        // Only Challenge sets a duration (60); Normal leaves GameData.Duration as
                        // it was.
                        GameData.Duration = 60;
                    }

                    NotificationManager.Notify(NotificationType.Lobby_End);
                }
            };
            PageMode.Hide();

            PageMission = Game.Scene.AddComponent<MissionPage>();
            PageMission.OnLevelSelected += (int level) =>
            {
                AudioManager.PlaySound("SE_Button");
                GameData.Level = level;
                PageMission.Hide();
                // MissionPage reports 0 from its Back button and 1 to 20 from its level items, so
                // 0 means return to mode selection.
                if(level > 0)
                {
                    NotificationManager.Notify(NotificationType.Lobby_End);
                }
                else
                {
                    PageMode.Show();
                }
                
            };
            PageMission.Hide();
        }

        public void Destroy()
        {
        }

        public void Handle(NotificationData data)
        {
        }

        /// <summary>
        /// Resets the lobby to the home page and announces Lobby_Start; Main calls this on
        /// App_Start and Game_Stop.
        /// </summary>
        public void Show()
        {
            PageHome.Show();
            PageMode.Hide();
            AudioManager.PlayAudio("BGM_InGame");
            NotificationManager.Notify(NotificationType.Lobby_Start);
        }

        public void Hide()
        {
            PageHome.Hide();
            PageMode.Hide();
        }
    }
}
