/*
 * Shows the in-game panel with its pause button and its score, gold and time labels. Awake finds
 * the panel and caches the three labels. Update rewrites them every frame from the player model.
 * Show reveals the time label only in challenge mode, based on the mode set when Show is called.
 */
using System;
using UnityEngine.UI;

namespace ETModel
{
	[ObjectSystem]
	public class MainPageAwakeSystem : AwakeSystem<MainPage>
	{
		public override void Awake(MainPage self)
		{
			self.Awake();
		}
	}

	[ObjectSystem]
	public class MainPageDestroySystem : DestroySystem<MainPage>
	{
		public override void Destroy(MainPage self)
		{
			self.Destroy();
		}
	}

	[ObjectSystem]
	public class MainPageUpdateSystem : UpdateSystem<MainPage>
	{
		public override void Update(MainPage self)
		{
			self.Update();
		}
	}

	public class MainPage : Component
	{
		public Action OnPause;

		private UnityEngine.GameObject Go;

		private Text ScoreVal;
		private Text GoldVal;
		private Text TimeVal;

		public void Awake()
		{
			Go = UnityEngine.GameObject.Find("Global/UI/GameCanvas/MainPage");
			// Clicking pause invokes OnPause when it is set.
			Go.transform.Find("Pause").GetComponent<Button>().onClick.AddListener(() => {
				OnPause?.Invoke();
			});

			ScoreVal = Go.transform.Find ("Score/Val").GetComponent<Text> ();
			GoldVal = Go.transform.Find ("Gold/Val").GetComponent<Text> ();
			TimeVal = Go.transform.Find ("Time/Val").GetComponent<Text> ();

		}

		public void Destroy()
		{

		}

		public void Update()
		{
			// The duration label is refreshed only in challenge mode, with two decimals, so
			// 12.3456 shows as "12.35".
			if (ETModel.GameData.Mode == ETModel.GameMode.Challenge) {
				TimeVal.text = ETModel.PlayerProxy.GetModel (Main.Get ().Self).Duration.ToString ("F2");
			}
			// The player model is fetched again for each label on every frame.
			ScoreVal.text = ETModel.PlayerProxy.GetModel (Main.Get ().Self).Score.ToString ();
			GoldVal.text = ETModel.PlayerProxy.GetModel (Main.Get ().Self).Gold.ToString ();

		}

		public void Show()
		{
			Util.Unity.GameObjectHelper.Active(Go);
			if (ETModel.GameData.Mode == ETModel.GameMode.Challenge) {
				Util.Unity.GameObjectHelper.Active (TimeVal.gameObject);
			} else {
				Util.Unity.GameObjectHelper.Deactive (TimeVal.gameObject);
			}
		}

		public void Hide()
		{
			Util.Unity.GameObjectHelper.Deactive(Go);
		}

	}

}
