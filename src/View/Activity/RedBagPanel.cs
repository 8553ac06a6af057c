/*
 * Runs the red-bag savings panel. Init fetches each day's saved diamonds, the seconds left and the
 * claim status from the server, and starts the countdown text. It then shows the per-day list
 * while time remains, or else the end view with the claim button. The countdown is a chain of
 * TimeManager alarms: each RefreshTime registers the next one through registerAlarm, which keeps
 * at most one pending alarm in _lastAlarm, and OnDisable cancels it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Activity
{
    public class RedBagPanel : MonoBehaviour
    {
        public GameObject notEndGO;
        public GameObject EndGO;
        public GameObject TopGrid;
        public GameObject BottonGrid;
        public ImgStrView AllDiamondView;
        public Text TitleText;
        public Text RuleText;
        public ImgStrView AllDiamondView2;
        public Button GetDiamondBtn;

        private Alarm _lastAlarm;
        /// <summary>
        /// Seconds left once the currently scheduled tick has fired.
        /// </summary>
        private int _remainTime;

        public void Init()
        {
            HTTP.JsonAct("?act=User.showRedbagActivity", null, (GameResponse ret) =>
            {
                int[] Diamonds = ret.data["diamonds"].GetType<int[]>();
                // RefreshTime runs before the branch, so the rule text is filled in for either
                // view.
                _remainTime = (int)ret.data["lastTime"];
                RefreshTime();
                if (_remainTime > 0)
                {
                    SetRedBagGO(Diamonds);
                }
                else
                {
                    SetEndPanel(Diamonds, (int)ret.data["status"]);
                }
            }, true);
        }

        private void SetRedBagGO(int[] diamonds)
        {
            notEndGO.SetActive(true);
            EndGO.SetActive(false);
            int alldiamond = 0;
            for (int i = 0; i < diamonds.Length; i++)
            {
                // Entries 0 to 3 go to the top grid and the rest go to the bottom one. Day labels
                // are 1-based, so entry 0 reads as day 1.
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedBagDetail", i < 4 ? TopGrid.transform : BottonGrid.transform);
                go.transform.FindChild("Day").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "sevenData", (i+1).ToString()) + Singleton<LanguageSystem>.Instance.getText("activity","hasSave");
                go.transform.FindChild("DiamondNum").GetComponent<Text>().text = diamonds[i] + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
                alldiamond += diamonds[i];
            }
            // The total is the plain sum of all entries.
            AllDiamondView.SetValue(alldiamond, false, ImgStrView.PivotType.Left);
        }

        private void RefreshTime()
        {
            // Stays zero when no time is left. The text then shows 0 days, 0 hours and 0 minutes,
            // and no further alarm is set.
            TimeSpan timespan = new TimeSpan(0);
            if (_remainTime > 0)
            {
                if (_lastAlarm == null)
                {
                    // The first tick aligns the countdown to whole minutes. With 3725 seconds
                    // left, the text shows 0 d 1 h 2 min from the unreduced value, the seconds
                    // part 5 is subtracted leaving 3720, and the next alarm fires in 5 s. A value
                    // with no odd seconds, such as 3600, waits a full 60 s and leaves 3540.
                    timespan = new TimeSpan(0, 0, _remainTime);
                    int temp = timespan.Seconds == 0 ? 60 : timespan.Seconds;
                    _remainTime -= temp;
                    registerAlarm(TimeManager.NowServerMs + temp * 1000);
                }
                else
                {
                    // Later ticks step by one minute and show the reduced value, e.g. 3720 becomes
                    // 3660, shown as 1 h 1 min.
                    _remainTime -= 60;
                    timespan = new TimeSpan(0, 0, _remainTime);
                    registerAlarm(TimeManager.NowServerMs + 60 * 1000);
                }
            }
            RuleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "activity time", timespan.Days, timespan.Hours, timespan.Minutes) + "\n" + Singleton<LanguageSystem>.Instance.getText("activity", "redbag rule");
        }


        private void SetEndPanel(int[] diamonds,int state)
        {
            notEndGO.SetActive(false);
            EndGO.SetActive(true);
            int alldiamond = 0;
            foreach (int diamond in diamonds)
                alldiamond += diamond;
            AllDiamondView2.SetValue(alldiamond, false, ImgStrView.PivotType.Left);

            // Claiming needs status 0 and a positive total. Null materials restore the default
            // look, while the grey material marks the button as unavailable. Clearing listeners
            // first keeps repeated Init calls from stacking handlers.
            if (state == 0 && alldiamond > 0)
            {
                GetDiamondBtn.GetComponent<Image>().material = null;
                GetDiamondBtn.transform.FindChild("Image").GetComponent<Image>().material = null;
                GetDiamondBtn.onClick.RemoveAllListeners();
                GetDiamondBtn.onClick.AddListener(GetRedBagAward);
            }
            else
            {
                var grayMat = Resources.Load<Material>("Materials/Grey Material");
                GetDiamondBtn.GetComponent<Image>().material = grayMat;
                GetDiamondBtn.transform.FindChild("Image").GetComponent<Image>().material = grayMat;
                GetDiamondBtn.onClick.RemoveAllListeners();
            }
        }

        private void GetRedBagAward()
        {
            HTTP.JsonAct("?act=User.getRedbagAward", null, (GameResponse ret) =>
            {
                // The button is greyed and detached only after the player confirms the dialog.
                DialogSystem.Instance.ShowConfirmDialog(
                Singleton<LanguageSystem>.Instance.getText("GiftItem","received"),()=>{
                    var grayMat = Resources.Load<Material>("Materials/Grey Material");
                    GetDiamondBtn.GetComponent<Image>().material = grayMat;
                    GetDiamondBtn.transform.FindChild("Image").GetComponent<Image>().material = grayMat;
                    GetDiamondBtn.onClick.RemoveAllListeners();
                }, null);

            }, true);
        }

        private void registerAlarm(long time)
        {
            // Cancelling the previous alarm keeps a single countdown alarm pending.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }

            _lastAlarm = new Alarm(time, () =>
            {
                RefreshTime();
            });

            TimeManager.Instance.RegisterAlarm(_lastAlarm);
        }


        protected void OnDisable()
        {
            // _lastAlarm stays set after this, so a later RefreshTime takes the one-minute branch
            // rather than re-aligning to the minute.
            if (_lastAlarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_lastAlarm);
            }
        }

        void Awake()
        {
            TitleText.text = Singleton<LanguageSystem>.Instance.getText("activity", "red bag title");

            // The sprite path is resolved through ResourceManager.GetPath before Resources.Load.
            var leijipath = ResourceManager.GetPath(false, true, "Activity/leijikeling");
            transform.Find("notEndGO/BottonAllGO/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(leijipath);
        }
    }
}
