/*
 * Drives the scene's continue dialog, which Awake finds once by its scene path, and turns its two
 * buttons into the OnYes and OnNo callbacks. A caller assigns those callbacks, sets Title, Text,
 * Yesable, Noable and the Yes button's cost label, and then calls Show. Hide deactivates the
 * dialog again. Every property looks its child up again by path on each access, so Awake must run
 * before any of them is used.
 */
using System;
using UnityEngine.UI;

namespace ETModel
{
	[ObjectSystem]
	public class ContinuePageAwakeSystem : AwakeSystem<ContinuePage>
	{
		public override void Awake(ContinuePage self)
		{
			self.Awake();
		}
	}

	public class ContinuePage : Component
	{
		public Action OnYes;
		public Action OnNo;

		private UnityEngine.GameObject Go;

		public void Awake()
		{
			Go = UnityEngine.GameObject.Find("Global/UI/GameCanvas/ContinuePage");
			// The listeners read OnYes and OnNo when the button is clicked, so callers can swap
			// the callbacks at any time after Awake. A null callback makes the click do nothing.
			Go.transform.Find("Image/Btns/Yes").GetComponent<Button>().onClick.AddListener(()=>{
				OnYes?.Invoke();
			});
			Go.transform.Find("Image/Btns/No").GetComponent<Button>().onClick.AddListener(()=>{
				OnNo?.Invoke();
			});	
		}

		public void Destroy()
		{
			
		}

		public bool Yesable
		{
			get { return Go.transform.Find("Image/Btns/Yes").gameObject.activeSelf; }
			set { Go.transform.Find("Image/Btns/Yes").gameObject.SetActive(value); }
		}

		public bool Noable
		{
			get { return Go.transform.Find("Image/Btns/No").gameObject.activeSelf; }
			set { Go.transform.Find("Image/Btns/No").gameObject.SetActive(value); }
		}

		public string Title
		{
			get { return Go.transform.Find("Image/Title").GetComponent<Text>().text; }
			set { Go.transform.Find("Image/Title").GetComponent<Text>().text = value; }
		}

		public string Text
		{
			get { return Go.transform.Find("Image/Tips").GetComponent<Text>().text; }
			set { Go.transform.Find("Image/Tips").GetComponent<Text>().text = value; }
		}

		public void SetValue(long val)
		{
			// A cost of 20 shows as "x20" on the Yes button.
			Go.transform.Find("Image/Btns/Yes/Text").GetComponent<Text>().text = $"x{val}";
		}

		public void AdsMode(bool adsMode)
		{
			var valUI = Go.transform.Find("Image/Btns/Yes/Text").gameObject;
			var coin1UI = Go.transform.Find("Image/Btns/Yes/Image").gameObject;
			var coin2UI = Go.transform.Find("Image/Btns/Yes/Image2").gameObject;

			// Ads mode hides the number and the first coin image and shows the second image; false
			// does the reverse.
			valUI.SetActive(!adsMode);
			coin1UI.SetActive(!adsMode);
			coin2UI.SetActive(adsMode);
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
