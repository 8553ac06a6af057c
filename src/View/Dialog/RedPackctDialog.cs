/*
 * Dialog listing active red packets and the grab log, kept current by polling. Init sets the HUD's
 * shown flag, fetches both lists and the end time, rebuilds both grids, then schedules a 3-second
 * alarm that calls Init(true) again. CloseDlg clears the flag, so a pending tick then does
 * nothing. A separate end alarm, created once, hides the HUD red-bag icon at endTime and is not
 * cancelled on close.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Manager;
using System.Collections.Generic;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    [Galletor.Hunter.Framework.RequirePrefab("GUI/Activity/RedPackct/RedPackctDlg")]
    public class RedPackctDialog : DialogBase
    {
        public GameObject PackctGrid;
        public GameObject PackctLogGrid;
        public Button CloseMask;

        private List<JsonData> _logList;
        private List<JsonData> _redBagList;
        private Alarm _alarm;
        private Alarm _endAlarm;
        /// <summary>
        /// Uses the same unit as TimeManager.NowServer; alarm times multiply it by 1000.
        /// </summary>
        private int endTime;

        protected override void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Activity/chaojihongbao");
            CachedTransform.Find("backGround/Title/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init(bool isRefresh=false)
        {
            HUDController.Instance.hasRedBagDlgShow = true;
            HTTP.JsonAct("?act=User.showRedBag", null, (GameResponse ret) =>
            {
                _logList = ret.data["logList"].asList();
                _redBagList = ret.data["redbagList"].asList();
                endTime = (int)ret.data["endTime"];

                // Both grids are cleared and rebuilt on every refresh, so rows never pile up.
                SetRedBagList();
                SetLogList();
                RegisterAlarm();

                // Created and registered only on the first successful load; later refreshes reuse
                // it.
                if (_endAlarm == null)
                {
                    _endAlarm = new Alarm(endTime * 1000L, () =>
                    {
                        HUDController.Instance.ShowRedBagIcon(false);
                    });

                TimeManager.Instance.RegisterAlarm(_endAlarm);
                }
                
            },true , isRefresh);

            // Removing the handler before adding it keeps a single close handler however often
            // Init runs.
            CloseMask.onClick.RemoveListener(CloseDlg);
            CloseMask.onClick.AddListener(CloseDlg);
        }

        private void CloseDlg()
        {
            // Only the polling alarm is cancelled here.
            if (_alarm != null)
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            HUDController.Instance.hasRedBagDlgShow = false;
            close();
        }

        private void SetRedBagList()
        {
            DisplayUtils.DestoryAllChildren(PackctGrid.transform);
            for (int i = 0; i < _redBagList.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketDetail", PackctGrid.transform);
                go.GetComponent<RedPackctDetail>().Init(_redBagList[i]);
            }
        }

        private void SetLogList()
        {
            DisplayUtils.DestoryAllChildren(PackctLogGrid.transform);
            for (int i = 0; i < _logList.Count; i++)
            {
                CreateLogDetail(_logList[i]);
            }
        }

        /// <summary>
        /// 一条一条建立抢红包列表
        /// </summary>
        private void CreateLogDetail(JsonData info)
        {
            // The text takes the grabber's name and the sender's name; the amount goes into
            // DiamondText.
            GameObject go = DisplayUtils.CreateUiToParent("GUI/Activity/RedPackct/PacketLogDetail", PackctLogGrid.transform);
            go.transform.FindChild("InfoText").GetComponent<Text>().text = string.Format("玩家<color=#ffffff>{0}</color>抢到了\n土豪<color=#57F10B>{1}</color>的大红包获得",
                info["name"],info["toName"]);
            go.transform.FindChild("DiamondText").GetComponent<Text>().text = info["diamond"].ToString();
        }

        private void RegisterAlarm()
        {
            if (_alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(_alarm);
            }

            // Polling stops once server time reaches endTime. With NowServer 100 and endTime 101,
            // one more refresh fires at 103, and that refresh registers nothing.
            if (TimeManager.NowServer >= endTime)
                return;

            _alarm = new Alarm((TimeManager.NowServer + 3) * 1000L, () =>
            {
                // A tick that fires after the dialog has closed does nothing.
                if (!HUDController.Instance.hasRedBagDlgShow)
                    return;
                Init(true);

            });

            TimeManager.Instance.RegisterAlarm(_alarm);
        }
    }
}
