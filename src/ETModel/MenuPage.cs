/*
 * Wraps the pause menu's Play and Lobby buttons as the OnPlay and OnLobby callbacks, which are
 * read at click time. Show and Hide toggle the menu found in Awake.
 */
using System;
using UnityEngine.UI;

namespace ETModel
{
	[ObjectSystem]
	public class MenuPageAwakeSystem : AwakeSystem<MenuPage>
	{
		public override void Awake(MenuPage self)
		{
			self.Awake();
		}
	}

	[ObjectSystem]
	public class MenuPageDestroySystem : DestroySystem<MenuPage>
	{
		public override void Destroy(MenuPage self)
		{
			self.Destroy();
		}
	}

	public class MenuPage : Component
	{
		public Action OnPlay;
		public Action OnLobby;

		private UnityEngine.GameObject Go;

		public void Awake()
		{
			Go = UnityEngine.GameObject.Find("Global/UI/GameCanvas/MenuPage");
			// A button whose callback is null does nothing when clicked.
			Go.transform.Find("Play").GetComponent<Button>().onClick.AddListener(() => {
				OnPlay?.Invoke();
			});
			Go.transform.Find("Lobby").GetComponent<Button>().onClick.AddListener(() => {
				OnLobby?.Invoke();
			});
		}

		public void Destroy()
		{

		}

		public void Show()
		{
			Util.Unity.GameObjectHelper.Active(Go);
		}

		public void Hide()
		{
			Util.Unity.GameObjectHelper.Deactive(Go);
		}
	}
}
