/*
 * Boots the app. Launcher adds Main to the scene, and Main's Awake starts analytics and loads
 * AppConfig.txt from streaming assets. A quarter second after the config arrives, it creates
 * player 1001 with its model, sensor, tracker and timer, then adds the lobby, game hub and ads
 * components. It then registers for four notifications and sends App_Start. From then on Main
 * switches between lobby and hub: App_Start and Game_Stop show the lobby, and Lobby_End shows the
 * hub.
 */
using System;
using UnityEngine;
using ETModel;
using IxvaTra;
using Util.Unity;

namespace ETModel
{
    public class Launcher : AEvent
    {
        public override void Run()
        {
            Game.Scene.AddComponent<Main>();
        }
    }

    [ObjectSystem]
    public class MainAwakeSystem : AwakeSystem<Main>
    {
        public override void Awake(Main self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class MainDestroySystem : DestroySystem<Main>
    {
        public override void Destroy(Main self)
        {
            self.Destroy();
        }
    }

    public class Main : Component, INotificationListener
    {
        /// <summary>
        /// Static handle returned by Get; it is set in Awake, so Get returns null before any Main
        /// has woken.
        /// </summary>
        private static Main Inst;

        public AppConfig Config { get; private set; }

        public Player Self { get; private set; }
        public Lobby Hall { get; private set; }
        public IxvaTra.GameHub Hub { get; private set; }
        public AdsHandler Ads { get; private set; } //广告

        public static Main Get()
        {
            return Inst;
        }

        public void Awake()
        {
            UnityEngine.Application.targetFrameRate = 60;

            Inst = this;
            GameAgent.Init(logEnabled: true);

            Log.Debug(Util.Unity.Application.StreamingAssetsFilePath() + "AppConfig.txt");
            WWWHelper.WWWToDo(Util.Unity.Application.StreamingAssetsFilePath() + "AppConfig.txt", (www, obj)=> {
                // Config, Self, Hall, Hub and Ads stay null until this callback and the timer
                // inside it have run, so code reaching them through Main.Get() must run after
                // App_Start.
                Config = JsonHelper.FromJson<AppConfig>(www.text);
                Log.Debug(Config.Ads.ToString());
                string key = "Main_DelayToInit";
                UnityTimerManager.Get(key).Wait(0.25f, () =>
                {
                    //创建玩家
                    Self = PlayerFactory.Create(1001);
                    Self.AddComponent<PlayerModel>();
                    Self.AddComponent<PlayerSensor>();
                    Self.AddComponent<PlayerTracker>();
                    Self.AddComponent<PlayerTimer>();

                    Hall = Game.Scene.AddComponent<Lobby>();
                    Hub = Game.Scene.AddComponent<IxvaTra.GameHub>();
                    Ads = Game.Scene.AddComponent<AdsHandler>();

                    //事件
                    NotificationManager.Regist(NotificationType.App_Start, this);
                    // Registration has to come before the App_Start notify below, because
                    // NotificationManager only delivers to listeners already in its list.
                    NotificationManager.Regist(NotificationType.Lobby_End, this);
                    NotificationManager.Regist(NotificationType.Game_Start, this);
                    NotificationManager.Regist(NotificationType.Game_Stop, this);

                    //游戏开始
                    NotificationManager.Notify(NotificationType.App_Start);
                });

            });
        }

        public void Destroy()
        {
            Log.Debug("Destroy");
        }

        public void Start()
        {
        }

        /// <summary>
        /// Dispatches on the notification's Type string; types other than these four are ignored.
        /// </summary>
        public void Handle(NotificationData data)
        {
            switch (data.Type)
            {
                case NotificationType.App_Start:
                    OnApp_Start();
                    break;
                case NotificationType.Lobby_End:
                    OnLobby_End();
                    break;
                case NotificationType.Game_Start:
                    OnGame_Start();
                    break;
                case NotificationType.Game_Stop:
                    OnGame_Stop();
                    break;
            }
        }

        private void OnApp_Start()
        {
            Hall.Show();
            Hub.Hide();
        }

        /// <summary>
        /// Lobby_End comes from Lobby once a non-mission mode or a mission level has been chosen.
        /// </summary>
        private void OnLobby_End()
        {
            Hall.Hide();
            Hub.Show();
        }

        private void OnGame_Start()
        {
        }

        private void OnGame_Stop()
        {
            Hub.Hide();
            Hall.Show();
        }
    }
}
