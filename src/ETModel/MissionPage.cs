/*
 * Drives the mission level list. Awake finds the panel, binds its Back button to report 0, and
 * finds the hidden item prototype and the scroll view. Show clones the prototype twenty times into
 * the scroll content, labelled 1 to 20, and a click on an item reports its number through
 * OnLevelSelected. Hide passes the scroll content to TransformHelper.CleanChildren before
 * deactivating the panel.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Util.Unity;

namespace ETModel
{
    [ObjectSystem]
    public class MissionPageAwakeSystem : AwakeSystem<MissionPage>
    {
        public override void Awake(MissionPage self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class MissionPageDestroySystem : DestroySystem<MissionPage>
    {
        public override void Destroy(MissionPage self)
        {
            self.Destroy();
        }
    }

    public class MissionPage : Component
    {
        public Action<int> OnLevelSelected;

        private GameObject Go;
        private ScrollRect ScrollView;
        private GameObject ItemProto;

        public void Awake()
        {
            Go = GameObject.Find("Global/UI/LobbyCanvas/MissionPage");
            Go.transform.Find("Back").GetComponent<Button>().onClick.AddListener(()=> { OnLevelSelected?.Invoke(0); });

            ItemProto = Go.transform.Find("ItemProto").gameObject;
            ScrollView = Go.transform.Find("Scroll View").GetComponent<ScrollRect>();
        }

        public void Destroy()
        {
        }

        public void Show()
        {
            GameObjectHelper.Active(Go);

            for (int i = 0; i < 20; i++)
            {
                GameObject go = GameObject.Instantiate(ItemProto, ScrollView.content);
                go.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
                GameObjectHelper.Active(go);

                ButtonHelper.OnClicked(go, (GameObject obj) =>
                {
                    // The level is parsed back from the label text, so the label must stay a plain
                    // integer; clicking the item labelled 7 passes 7 to OnLevelSelected.
                    string txt = go.transform.Find("Text").GetComponent<Text>().text;
                    Log.Info("Selected: " + txt);
                    OnLevelSelected?.Invoke(int.Parse(txt));
                });
            }

            var group = ScrollView.content.GetComponent<ContentSizeFitter>();
            group.enabled = false;
            group.enabled = true;
        }

        public void Hide()
        {
            TransformHelper.CleanChildren(ScrollView.content);
            GameObjectHelper.Deactive(Go);
        }
    }
}
