/*
 * Wraps the mode selection panel. Each of the three buttons forwards its GameMode to
 * OnModeSelected through SelectMode. Show refreshes the Normal and Challenge best-score labels
 * from the PlayerModel of Main.Get().Self before activating the panel, so the player must already
 * exist when Show runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Util.Unity;

namespace ETModel
{
    [ObjectSystem]
    public class ModePageAwakeSystem : AwakeSystem<ModePage>
    {
        public override void Awake(ModePage self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class ModePageDestroySystem : DestroySystem<ModePage>
    {
        public override void Destroy(ModePage self)
        {
            self.Destroy();
        }
    }

    public class ModePage : Component
    {
        public Action<GameMode> OnModeSelected;

        private GameObject Go;

        public void Awake()
        {
            Go = GameObject.Find("Global/UI/LobbyCanvas/ModePage");
            Go.transform.Find("Normal").GetComponent<Button>().onClick.AddListener(() => { SelectMode(GameMode.Normal); });
            Go.transform.Find("Challenge").GetComponent<Button>().onClick.AddListener(() => { SelectMode(GameMode.Challenge); });
            Go.transform.Find("Mission").GetComponent<Button>().onClick.AddListener(() => { SelectMode(GameMode.Mission); });
        }

        public void Destroy()
        {
        }

        public void Show()
        {
            // Each label gets the stored best score and is hidden while that score is 0 or less,
            // so a player with no saved scores sees neither label.
            var txt = Go.transform.Find("Normal/Highest").GetComponent<Text>();
            var score = PlayerProxy.GetModel(Main.Get().Self).HighestScore_Normal;
            txt.text = "最高得分: " + score;
            txt.gameObject.SetActive(score > 0);

            txt = Go.transform.Find("Challenge/Highest").GetComponent<Text>();
            score = PlayerProxy.GetModel(Main.Get().Self).HighestScore_Challenge;
            txt.text = "最高得分: " + score;
            txt.gameObject.SetActive(score > 0);

            GameObjectHelper.Active(Go);
        }

        public void Hide()
        {
            GameObjectHelper.Deactive(Go);
        }

        private void SelectMode(GameMode mode)
        {
            OnModeSelected?.Invoke(mode);
        }
    }
}
