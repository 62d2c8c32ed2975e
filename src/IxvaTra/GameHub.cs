/*
 * Runs a play session. Awake creates the pages, the touch sensor, the level builder and the level
 * sensor, binds the player's model, sensor and tracker to the Advencer object, and registers for
 * Game_Start and Game_Stop. Handle turns those notifications into Start, which builds the first
 * groups and resets the player, and Stop, which halts the player's parts and clears the groups.
 * While GameData.IsRunning is true, Update spawns more groups and OnTouch awards gold or score. A
 * death, a time-up or a mission finish opens the continue dialog; Yes restarts or advances the
 * level and No ends the session.
 */
using System;
using UnityEngine;

namespace IxvaTra
{
	[ETModel.ObjectSystem]
	public class GameHubAwakeSystem: ETModel.AwakeSystem<GameHub>
	{
		public override void Awake(GameHub self)
		{
			self.Awake();
		}
	}

	[ETModel.ObjectSystem]
	public class GameHubDestroySystem: ETModel.DestroySystem<GameHub>
	{
		public override void Destroy(GameHub self)
		{
			self.Destroy();
		}
	}

	[ETModel.ObjectSystem]
	public class GameHubUpdateSystem: ETModel.UpdateSystem<GameHub>
	{

		public override void Update(GameHub self)
		{
			self.Update();
		}
	}

	//统筹整个游戏的核心业务
	public class GameHub : ETModel.Component, ETModel.INotificationListener
	{
		/// <summary>
		/// CurrentLevel is copied from GameData.Level in Start; OnYes raises it after a finished
		/// mission.
		/// </summary>
		private int CurrentLevel = 1;
		private ETModel.MainPage PageMain;
		private ETModel.MenuPage PageMenu;
		private ETModel.ContinuePage PageContinue;

		private ETModel.TouchSensor Sensor;
		private ETModel.LevelBuilder Builder;
		private ETModel.LevelSensor _LevelSensor;

		private UnityEngine.Transform StartPoint;

		private ETModel.Player Self;

		/// <summary>
		/// LastScore is the score at death or level finish. OnYes restores it because Start sets
		/// the score to zero.
		/// </summary>
		private long LastScore = 0;
		/// <summary>
		/// HighestScore is the score after the latest scoring touch; OnNo merges it into the saved
		/// best for the mode and resets it.
		/// </summary>
		private long HighestScore = 0;

		/// <summary>
		/// Game_Start clears HasReborn, and a Yes in ads mode sets it, so ads mode offers one
		/// revival per session.
		/// </summary>
		private bool HasReborn = false;

		public void Awake()
		{
			Self = ETModel.Main.Get().Self;

			//---------------------------------------------------------
			//创建主面板、菜单面板和继续游戏面板
			this.PageMain = ETModel.Game.Scene.AddComponent<ETModel.MainPage>();
			// Pausing clears IsRunning, so Update and OnTouch ignore input until Play sets it
			// again.
			this.PageMain.OnPause += () => {
				ETModel.AudioManager.PlaySound("SE_Button");
				this.PageMenu.Show();
				ETModel.GameData.IsRunning = false;
				ETModel.NotificationManager.Notify(ETModel.NotificationType.Game_Pause);
			};
			this.PageMenu = ETModel.Game.Scene.AddComponent<ETModel.MenuPage>();
			this.PageMenu.OnPlay += () => {
				ETModel.AudioManager.PlaySound("SE_Button");
				this.PageMenu.Hide();
				ETModel.GameData.IsRunning = true;
				ETModel.NotificationManager.Notify(ETModel.NotificationType.Game_Resume);
			};
			// Lobby goes through Game_Stop, which Handle turns into Stop.
			this.PageMenu.OnLobby += () => {
				ETModel.AudioManager.PlaySound("SE_Button");
				this.PageMenu.Hide();
				this.PageMenu.Hide();
				ETModel.NotificationManager.Notify(ETModel.NotificationType.Game_Stop);
			};

			this.PageContinue = ETModel.Game.Scene.AddComponent<ETModel.ContinuePage>();

			//start up
			this.PageMain.Hide();
			this.PageMenu.Hide();
			this.PageContinue.Hide();
			//---------------------------------------------------------
			//创建感应系统
			this.Sensor = ETModel.Game.Scene.AddComponent<ETModel.TouchSensor>();
			this.Sensor.OnTouch += this.OnTouch;

			// Running out of time takes the same path as death.
			ETModel.PlayerProxy.GetTimer(Self).OnTimeUp += () => {
				ETModel.Log.Info($"Time is up!");
				OnPlayerDead();
			};

			var gamego = UnityEngine.GameObject.Find("GameRoot/StartPoint");
			StartPoint = gamego.transform;

			var advencer = UnityEngine.GameObject.Find("GameRoot/Advencer");
			//create player
			ETModel.PlayerProxy.GetModel(Self).Obj = advencer;
			//tie the sensor of player to the advencer
			ETModel.PlayerProxy.GetSensor(Self).Target = advencer;
			ETModel.PlayerProxy.GetSensor(Self).OnDead += () => {
				ETModel.Log.Info($"Player Dead!");
				OnPlayerDead();
			};
			//tie the tracker of player to the advencer
			ETModel.PlayerProxy.GetTracker(Self).Target = advencer;
			//创建关卡构建器
			this.Builder = ETModel.Game.Scene.AddComponent<ETModel.LevelBuilder>();
			this._LevelSensor = ETModel.Game.Scene.AddComponent<ETModel.LevelSensor>();
			// Finishing a mission level saves the score and offers the next level; OnYes advances
			// the level because HasFinish is now true.
			_LevelSensor.OnFinish += () => {
				ETModel.Log.Debug("Level Finish!");
				LastScore = ETModel.PlayerProxy.GetModel (Self).Score;
				PageContinue.Title = "过  关";
				PageContinue.Text = "\n进入下一关?";
				PageContinue.Yesable = true;
				PageContinue.Noable = true;
				PageContinue.OnYes = () => {
					ETModel.AudioManager.PlaySound("SE_Button");
					PageContinue.Hide ();
					OnYes ();
				};
				PageContinue.OnNo = () => {
					ETModel.AudioManager.PlaySound("SE_Button");
					PageContinue.Hide ();
					OnNo ();
				};
				this.PageContinue.Show();
			};

			// These registrations are undone in Destroy.
			ETModel.NotificationManager.Regist(ETModel.NotificationType.Game_Start, this);
			ETModel.NotificationManager.Regist(ETModel.NotificationType.Game_Stop, this);
		}

		public void Destroy()
		{
			ETModel.NotificationManager.UnRegist(ETModel.NotificationType.Game_Start, this);
			ETModel.NotificationManager.UnRegist(ETModel.NotificationType.Game_Stop, this);
		}

		public void Update()
		{
			if(!ETModel.GameData.IsRunning)
				return;
			// Nothing spawns until the builder, the player and the player object exist. After
			// that, a batch is built whenever the player is less than 7 units vertically from the
			// control line and the player sensor detects something.
			if(	Builder == null ||
				Self == null	||
				ETModel.PlayerProxy.GetModel(Self) == null ||
				ETModel.PlayerProxy.GetModel(Self).Obj == null
				)
			{
				return;
			}

			//当距离零界点是一定长度时
			if (Mathf.Abs(Builder.ControlLinePos.y - ETModel.PlayerProxy.GetModel(Self).Obj.transform.position.y) < 7f 
				&& ETModel.PlayerProxy.GetSensor(Self).TryDetect() != null)
			{
				//当为任务模式时，关卡到末端，不再刷新偶数
				if (ETModel.GameData.Mode == ETModel.GameMode.Mission && Builder.HasEnd())
				{ 
					// A mission whose groups are all built stops spawning here.
					return;
				}
				//刷新偶数关卡
				Builder.Spawn();
			}
		}

		//和NotificationManager的通知进行关联
		public void Handle(ETModel.NotificationData data)
		{
			if(ETModel.NotificationType.Game_Start == data.Type)
			{
				// HasReborn is cleared before Start so each new session gets its revival again.
				HasReborn = false;
				Start();
				if (ETModel.Main.Get().Config.Ads) {
					AdsManager.PlayBanner (BannerPosition.Bottom);
				}
			}
			else if(ETModel.NotificationType.Game_Stop == data.Type)
			{
				if (ETModel.Main.Get().Config.Ads) {
					AdsManager.StopBanner ();
				}
				Stop();
			}
		}

		//显示主页面并开始游戏
		public void Show()
		{
			this.PageMain.Show();
			this.PageMenu.Hide();
			this.PageContinue.Hide();
			// Game_Start comes back through Handle, which calls Start.
			ETModel.NotificationManager.Notify(ETModel.NotificationType.Game_Start);
		}

		//隐藏主页面并停止游戏
		public void Hide()
		{
			this.PageMain.Hide();
			this.PageMenu.Hide();
			this.PageContinue.Hide();
			Util.Unity.GameObjectHelper.Deactive (ETModel.PlayerProxy.GetModel (Self).Obj);
		}

		public void Start()
		{
			// Mode and level go to the builder before Spawn, because SetLevel sets TotalNums and
			// resets CurrentNums.
			CurrentLevel = ETModel.GameData.Level;

			//构建关卡场景
			Builder.SetMode(ETModel.GameData.Mode);
			Builder.SetLevel(CurrentLevel);
			Builder.Spawn();

			//攻击机开始
			ETModel.PlayerProxy.GetModel(Self).LocalPosition = StartPoint.localPosition;
			ETModel.PlayerProxy.GetModel(Self).LocalRotation = StartPoint.localRotation;
			ETModel.PlayerProxy.GetModel(Self).Physicable = true;
			ETModel.PlayerProxy.GetModel(Self).Score = 0;
			ETModel.PlayerProxy.GetSensor(Self).Start();
			ETModel.PlayerProxy.GetTracker(Self).SetMode(ETModel.GameData.Mode);
			ETModel.PlayerProxy.GetTracker(Self).Start();
			if (ETModel.GameData.Mode == ETModel.GameMode.Challenge) {
				// Challenge mode loads the duration from GameData before starting the timer.
				ETModel.PlayerProxy.GetModel(Self).Duration = ETModel.GameData.Duration;
				ETModel.PlayerProxy.GetTimer(Self).Start ();
			}
			if (ETModel.GameData.Mode == ETModel.GameMode.Mission) {
				_LevelSensor.Start ();
			}
			Util.Unity.GameObjectHelper.Active (ETModel.PlayerProxy.GetModel (Self).Obj);

			ETModel.AudioManager.PlayAudio("BGM_Title");
			// IsRunning is set last, after the player and level are ready, so Update and OnTouch
			// only act on a fully set-up session.
			ETModel.GameData.IsRunning = true;
		}

		public void Stop()
		{
			ETModel.PlayerProxy.GetModel(Self).Physicable = false;
			ETModel.PlayerProxy.GetSensor(Self).Stop();
			ETModel.PlayerProxy.GetTracker(Self).Stop();
			ETModel.PlayerProxy.GetTimer(Self).Stop();
			_LevelSensor.Stop();
			// Clearing resets the builder's stacking index for the next Start.
			Builder.Clear();
			Util.Unity.GameObjectHelper.Deactive (ETModel.PlayerProxy.GetModel (Self).Obj);
			ETModel.GameData.IsRunning = false;
		}

		// 触碰后由开启的碰撞体接受碰撞信号并通过回调函数传值过来
		private void OnTouch(UnityEngine.GameObject go)
		{
			if(!ETModel.GameData.IsRunning)
				return;
			if (go != null)
			{
				ETModel.AudioManager.PlaySound("SE_Bound");

				// An object whose name contains this text gives one gold, which is saved at once;
				// any other object adds 5 score.
				if (go.ToString ().Contains ("Atlas_1_05_001")) {
					ETModel.PlayerProxy.GetModel (Self).Gold++;
					ETModel.PlayerModelHelper.Save (ETModel.PlayerProxy.GetModel (Self));
					ETModel.NotificationManager.Notify (ETModel.NotificationType.Player_Change_Gold);

				} else {
					ETModel.PlayerProxy.GetModel (Self).Score += 5;
					HighestScore = ETModel.PlayerProxy.GetModel (Self).Score;
					ETModel.NotificationManager.Notify (ETModel.NotificationType.Player_Change_Score);
				}
				// The touched object is destroyed, so it scores only once.
				Util.Unity.GameObjectHelper.Destroy(go, 0f);
			}
		}
			
		private void OnPlayerDead()
		{
			LastScore = ETModel.PlayerProxy.GetModel (Self).Score;

			//Cannot accept user input
			ETModel.GameData.IsRunning = false;
			if(ETModel.GameData.Mode == ETModel.GameMode.Challenge)
				ETModel.PlayerProxy.GetTimer (Self).Stop ();
			
			//Play the SE with dead
			ETModel.AudioManager.StopAudio ();
			ETModel.AudioManager.PlaySound ("SE_Gameover");

			//Do some stuffs of the game elements
			Self.GetComponent<ETModel.PlayerTracker> ().Stop ();
			ETModel.GameData.DeadNum++;

			//弹出继续游戏的面板
			PageContinue.Show();

			// With ads, the first death offers a video if one is ready and a gold revival if not;
			// after a revival, it is game over.
			if (ETModel.Main.Get().Config.Ads) {
				if (HasReborn == false) {
					if (AdsManager.LongVideoHasReady ()) {
						PageContinue.AdsMode (true);
						PageContinue.Title = "继  续";
						PageContinue.Text = "\n观看广告立即复活!";
						PageContinue.Yesable = true;

						PageContinue.Noable = true;
					} else {
						PageContinue.AdsMode (false);
						long cost = GetCost ();
						bool rebornable  = ETModel.PlayerProxy.GetModel (Self).Gold >= cost;
						if (rebornable) {
							PageContinue.Title = "继  续";
							PageContinue.Text = string.Format ("\n花费{0}金币立即复活?", cost);
							PageContinue.SetValue (cost);
							PageContinue.Yesable = true;

							PageContinue.Noable = true;
						} else {
							PageContinue.Title = "游 戏 结 束";
							PageContinue.Text = $"\n<color=red>金币不足!\n(需 {cost} 金币才可以继续游戏!)</color>";
							PageContinue.Yesable = false;

							PageContinue.Noable = true;
						}
					}
				} else {
					PageContinue.Title = "游 戏 结 束";
					PageContinue.Text = string.Format("\n当前分数: {0}", ETModel.PlayerProxy.GetModel(Self).Score);
					PageContinue.Yesable = false;
					PageContinue.Noable = true;
				}
			} else {
				long cost = GetCost ();
				// Without ads, IsRebornable also requires a ready long video, so Yes can be
				// disabled here even when the player has enough gold.
				bool rebornable = IsRebornable ();
				PageContinue.Text = string.Format ("\n花费{0}金币立即复活?", cost);
				PageContinue.SetValue (cost);
				PageContinue.AdsMode(false);
				PageContinue.Yesable = rebornable;
				PageContinue.Noable = true;
				if (!rebornable) {
					PageContinue.Text += "\n<size=24><color=red>金币不足!</color></size>";
				}
			}
			// Yes checks again at click time whether a video is ready, so the way the player pays
			// can differ from what the dialog showed.
			PageContinue.OnYes = () =>{
				ETModel.AudioManager.PlaySound("SE_Button");
				PageContinue.Hide ();
				if (ETModel.Main.Get().Config.Ads) {
					if (AdsManager.LongVideoHasReady()) {
						// OnYes is passed to the video as its callback.
						AdsManager.PlayLongVideo (OnYes);
						ETModel.GameData.RebornedNum++;
					} else {
						long cost = GetCost ();
						long gold = ETModel.PlayerProxy.GetModel (Self).Gold;
						// After one gold revival the next costs 20, after two it costs 30.
						ETModel.PlayerProxy.GetModel (Self).Gold = gold - cost;

						ETModel.PlayerModelHelper.Save (ETModel.PlayerProxy.GetModel (Self));
						OnYes ();
						ETModel.GameData.RebornedNum++;
						ETModel.GameData.RebornNumWithGold++;
					}
					HasReborn = true;
				} else {
					//Check cost to reborn
					ETModel.Log.Debug ("Check");
					long cost = GetCost ();
					long gold = ETModel.PlayerProxy.GetModel (Self).Gold;
					ETModel.PlayerProxy.GetModel (Self).Gold = gold - cost;
					ETModel.PlayerModelHelper.Save (ETModel.PlayerProxy.GetModel (Self));
					OnYes ();
					ETModel.GameData.RebornedNum++;
				}
			};
			PageContinue.OnNo = () => {
				ETModel.AudioManager.PlaySound("SE_Button");
				PageContinue.Hide ();
				if (ETModel.Main.Get().Config.Ads) {
					ETModel.Log.Info (string.Format("this.DeadNum={0}", ETModel.GameData.DeadNum));
					// Deaths 3, 6, 9 and so on show an ad before ending: an interstitial when the
					// roll is 0 to 59 (60 of 100) and a short video otherwise. If the chosen ad is
					// not ready, the game ends directly.
					if (ETModel.GameData.DeadNum != 0 && ETModel.GameData.DeadNum % 3 == 0) {
						int persent = UnityEngine.Random.Range (0, 100);
						ETModel.Log.Info (string.Format("persent={0}", persent));
						if (persent < 60) {
							if (AdsManager.InterstitiwisHasReady ()) {
								AdsManager.PlayInterstitiwis (OnNo);
							} else {
								OnNo ();
							}
						} else {
							if (AdsManager.ShortVideoHasReady ()) {
								AdsManager.PlayShortVideo (OnNo);
							} else {
								OnNo ();
							}
						}
					} else {
						OnNo ();
					}
				} else {
					OnNo ();
				}
			};
		}
		/// <summary>
		/// A finished mission moves to the next level; otherwise the same level restarts. Stop then
		/// Start rebuilds the level, and the score set to zero by Start is then restored from
		/// LastScore.
		/// </summary>
		private void OnYes(){
			if (ETModel.GameData.Mode == ETModel.GameMode.Mission ) {
				if(_LevelSensor.HasFinish())
				{
					CurrentLevel++;
					ETModel.GameData.Level = CurrentLevel;
				}
			}
			//清理当前的关卡数据，包括飞机的状态
			Stop ();
			//重新开始当前关卡
			Start ();
			//复位整个摄像头
			ETModel.PlayerProxy.GetTracker (Self).Reset ();
			ETModel.PlayerProxy.GetModel (Self).Score = LastScore;

			ETModel.NotificationManager.Notify (ETModel.NotificationType.Game_Continue);
		}

		/// <summary>
		/// Only normal and challenge modes save a best score; mission mode skips this step.
		/// </summary>
		private void OnNo()
		{
			if (ETModel.GameData.Mode == ETModel.GameMode.Normal || ETModel.GameData.Mode == ETModel.GameMode.Challenge) {
				if (ETModel.GameData.Mode == ETModel.GameMode.Normal) {
					ETModel.PlayerProxy.GetModel (Self).HighestScore_Normal = Math.Max (ETModel.PlayerProxy.GetModel (Self).HighestScore_Normal, HighestScore);
				}
				if (ETModel.GameData.Mode == ETModel.GameMode.Challenge) {
					ETModel.PlayerProxy.GetModel (Self).HighestScore_Challenge = Math.Max (ETModel.PlayerProxy.GetModel (Self).HighestScore_Challenge, HighestScore);
				}
				ETModel.PlayerModelHelper.Save (ETModel.PlayerProxy.GetModel (Self));
				HighestScore = 0;
			}

			// Start reloads CurrentLevel from GameData.Level, so this reset does not change the
			// next level played.
			CurrentLevel = 0;
			_LevelSensor.Stop ();
			ETModel.PlayerProxy.GetTracker(Self).Reset ();
			// Game_Stop reaches Handle, which calls Stop.
			ETModel.NotificationManager.Notify(ETModel.NotificationType.Game_Stop);
		}

		private long GetCost()
		{
			// Zero gold revivals cost 10 and two cost 30.
			return (ETModel.GameData.RebornNumWithGold + 1) * 10;
		}

		/// <summary>
		/// Returns true only when a long video is ready and the player has enough gold.
		/// </summary>
		private bool IsRebornable()
		{
			bool adsIsReady = AdsManager.LongVideoHasReady ();
			bool rebornable = (ETModel.PlayerProxy.GetModel (Self).Gold >= GetCost ());
			UnityEngine.Debug.Log (string.Format ("adsIsReady: {0}, rebornable: {1}, Current: {2}, Max: {3}, Cost: {4}", adsIsReady, rebornable, ETModel.GameData.RebornedNum, ETModel.GameData.Max, GetCost ()));
			if (adsIsReady == false) {
				return false;
			}
			return rebornable;
		}
	}
}
