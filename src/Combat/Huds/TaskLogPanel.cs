/*
 * Shows the combat quest log: the current quest's name, kill progress and rewards, or the next
 * locked quest, followed by the systems that unlock at the next level milestone. SetQuest stores
 * the quest state and RefreshTask advances a kill counter, and both rebuild the text through
 * RefreshPanelText. closeTaskPanel and openTaskPanel animate the panel with DOTween and keep the
 * open or closed choice in SystemSettingModel. Awake caches the child objects, so it must run
 * before any other method here.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Huds
{
    public class TaskLogPanel : MonoBehaviour
    {
        private QuestVO currentQuest;
        /// <summary>
        /// Kill progress shown in the monster line. It starts at QuestNum minus the tracked monster
        /// count and grows by one for each matching RefreshTask.
        /// </summary>
        private int mQuestNum;
        private int mNextQuest;
        private int mLevel;

        private string[] monsterList;
        /// <summary>
        /// Last id passed to RefreshTask. A repeat of the same id in a row is ignored, so it counts
        /// only once.
        /// </summary>
        private string CurrMonster;

        private GameObject InfoPanel;
        private Text mText;
        private Button mCloseBtn;
        private Button mOpenBtn;

        public void SetQuest(int QuestId, int nextquest, int QuestNum, int level, string[] list)
        {
            // When both ids are zero, nothing is stored and the text is not rebuilt, so the
            // previous quest stays shown.
            if (QuestId == 0 && nextquest == 0) return;
            
            currentQuest = Singleton<StaticHttpData>.Instance.GetQuest(QuestId);
            mNextQuest = nextquest;
            if (QuestNum > 0)
            {
                // Example: QuestNum 10 with a three-entry list gives 7, and RefreshTask then adds
                // one for each listed id it receives.
                mQuestNum = QuestNum - list.Length;
            }
            else {
                mQuestNum = QuestNum;
            }
            mLevel = level;
            monsterList = list;
            RefreshPanelText();
        }

        public void RefreshTask(string pid)
        {
            if (CurrMonster == pid) return;
            CurrMonster = pid;
            if (monsterList != null && monsterList.Contains(pid)) {
                mQuestNum++;
                RefreshPanelText();
            }
        }

        private void RefreshPanelText() {
            string s = string.Empty;
            InfoPanel.transform.Find("Text - Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel name");
            s += Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel main");
            if (currentQuest != null)
            {
                s += string.Format("\n<color=#ff7700>{0}</color>\n", currentQuest.name);
                s = s + Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel monster", currentQuest.level, mQuestNum, currentQuest.complete_quest_atk) + "\n";
                s = s + Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel exp", currentQuest.rew_exp) + "\n";
                s += Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel gold", currentQuest.rew_gold);
            }
            else {
                QuestVO nextqval = Singleton<StaticHttpData>.Instance.GetQuest(mNextQuest);
                if (nextqval != null)
                {
                    s = s + " <color=red>" + Singleton<LanguageSystem>.Instance.getText("common", "not open2") + "</color>";
                    s += string.Format("\n<color=grey>{0}</color>\n", nextqval.name);
                    s += Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel level2", nextqval.level);
                }
            }


            // Rounds the level down to a multiple of five: level 7 gives 7 + 3 - 5 = 5, and level
            // 10 gives 10 + 5 - 5 = 10.
            int unlocklevel = mLevel + (5 - mLevel % 5) - 5;
            // The unlock section is added only while the milestone after that level is below the
            // highest unlock level known to StaticHttpData.
            if (unlocklevel + 5 < Singleton<StaticHttpData>.Instance.GetMaxUnlockSystemLevel())
            {
                UnlockSystemVO[] list = null;
                // Steps up five levels at a time until some level has unlock entries or the max
                // unlock level is passed. From level 7 the first probe is 10.
                while (list == null)
                {
                    unlocklevel += 5;
                    list = Singleton<StaticHttpData>.Instance.GetUnlockSystemByLevel(unlocklevel);
                    if (unlocklevel > Singleton<StaticHttpData>.Instance.GetMaxUnlockSystemLevel())
                        break;
                }

                s = s + "\n" + Singleton<LanguageSystem>.Instance.getText("fight", "quest panel task");
                s = s + "\n" + Singleton<LanguageSystem>.Instance.getReplaceTxt("fight", "quest panel level", unlocklevel);
                for (int i = 0; i < list.Length; i++)
                {
                    s = s + "\n<color=#ff7700>" + list[i].system + "</color>";
                }
            }

            mText.text = s;
        }

        public void closeTaskPanel(bool isForce = false)
        {
            // Returns early when the panel is already hidden, so a second close does not restart
            // the tween.
            if (!InfoPanel.activeInHierarchy) return;
            // Only a forced close, which the close button makes, stores the closed choice. A
            // non-forced close is therefore undone by the next non-forced open.
            if (isForce)
            {
                SystemSettingModel.Instance.TaskPanelOpen = false;
            }
            mCloseBtn.gameObject.SetActive(false);
            mOpenBtn.gameObject.SetActive(true);
            InfoPanel.transform.FindChild("Text - Title").gameObject.SetActive(false);
            mText.gameObject.SetActive(false);
            // The text is hidden before the fade and the shrink to 40x40 over 0.15 seconds, and
            // the panel is deactivated only when the size tween completes.
            InfoPanel.GetComponent<Image>().DOFade(0, 0.15f);
            InfoPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(40, 40), 0.15f).OnComplete(() =>
            {
                InfoPanel.SetActive(false);
            });
        }

        public void openTaskPanel(bool isForce = false)
        {
            if (InfoPanel.activeInHierarchy) return;
            // A non-forced open is refused while the stored choice is closed, and any open that
            // proceeds stores the open choice.
            if (!isForce && !SystemSettingModel.Instance.TaskPanelOpen) return;
            SystemSettingModel.Instance.TaskPanelOpen = true;
            mCloseBtn.gameObject.SetActive(true);
            mOpenBtn.gameObject.SetActive(false);
            InfoPanel.gameObject.SetActive(true);
            InfoPanel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(284, 339), 0.15f);
            // The title and log text stay hidden until the fade to half opacity ends, so they
            // never draw over a panel that is still growing to 284x339.
            InfoPanel.GetComponent<Image>().DOFade(0.5f, 0.15f).OnComplete(() =>
            {
                InfoPanel.transform.FindChild("Text - Title").gameObject.SetActive(true);
                mText.gameObject.SetActive(true);
            });
        }

        protected void Awake()
        {
            InfoPanel = transform.FindChild("InfoPanel").gameObject;
            mText = transform.Find("InfoPanel/Text - Log").GetComponent<Text>();
            mText.text = string.Empty;

            mCloseBtn = transform.FindChild("TaskIcon/Close").GetComponent<Button>();
            // Clearing listeners first leaves this handler as the only one on each button.
            mCloseBtn.onClick.RemoveAllListeners();
            mCloseBtn.onClick.AddListener(() =>
            {
                closeTaskPanel(true);
            });

            mOpenBtn = transform.FindChild("TaskIcon/Open").GetComponent<Button>();
            mOpenBtn.onClick.RemoveAllListeners();
            mOpenBtn.onClick.AddListener(() =>
            {
                openTaskPanel(true);
            });
        }
    }
}
