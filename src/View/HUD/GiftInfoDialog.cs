/*
 * Builds the sign-in reward dialog from a single quickGift request, adding one GiftItemInfo row to
 * the grid for each kind of reward the server reports. The rows cover seven-day login, monthly
 * login, artifact rewards, and up to three grouped recharge rows. After the rows are built, the
 * grid's child count sets whether the HUD keeps its gift icon. Closing the dialog runs the
 * callback given to Init.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using System.Collections;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using LitJson;
using Galletor.Hunter.Controller.HUD;
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;


namespace Galletor.Hunter.View.HUD
{

    /// <summary>
    /// 签到信息
    /// </summary>
    [RequirePrefab("GUI/HUD/GiftInfoDialog")]
    public class GiftInfoDialog : DialogBase
    {

        public GameObject GiftItemGrid;

        /// <summary>
        /// Stored by Init and run after the base close.
        /// </summary>
        private System.Action CallBack;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(System.Action callback)
        {
            CallBack = callback;
            // All rows are created inside this response handler, so the grid stays empty until the
            // reply arrives.
            HTTP.JsonAct("?act=User.quickGift", null, ret =>
            {
                //7日登录
                int[] loginseven = ret.data["LOGIN_GIFT_7"].GetType<int[]>();
                // Only the first entry of the seven-day array is passed to the row.
                if (loginseven != null && loginseven.Length > 0)
                {
                    GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                    go.GetComponent<GiftItem>().SetSevenLogin(loginseven[0]);
                }

                //月登录
                int[] loginmonth = ret.data["LOGIN_GIFT_31"].GetType<int[]>();
                if (loginmonth != null && loginmonth.Length > 0)
                {
                    GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                    go.GetComponent<GiftItem>().SetMonthLogin(loginmonth[0]);
                }

                //神器奖励
                int[] artifact = ret.data["ArtifactReward"].GetType<int[]>();
                if (artifact != null && artifact.Length > 0)
                {
                    Queue<int> qcartifact = new Queue<int>();
                    foreach (var art in artifact)
                    {
                        qcartifact.Enqueue(art);
                    }
                    GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                    go.GetComponent<GiftItem>().SetArtifactAward(qcartifact);
                }

                //充值活动
                JsonData[] RechargeSids = ret.data["Recharge"].GetType<JsonData[]>();
                if (RechargeSids != null && RechargeSids.Length > 0)
                {
                    SetRechargeDatas(RechargeSids);
                }

                //最后检查有没有记录的礼包信息
                if (GiftItemGrid.transform.childCount < 1)
                {
                    HUDController.Instance.showGiftIcon = false;
                    HUDController.Instance.CheckToGift(false);
                }
                else
                {
                    HUDController.Instance.showGiftIcon = true;
                }
            }, true);
        }


        /// <summary>
        /// 设置充值活动
        /// </summary>
        private void SetRechargeDatas(JsonData[] datas)
        {
            Queue<JsonData> qu1 = new Queue<JsonData>();
            Queue<JsonData> qu2 = new Queue<JsonData>();
            Queue<JsonData> qu3 = new Queue<JsonData>();

            foreach (var item in datas)
            {
                RechargeActivityVO rechargeActivity = Singleton<StaticHttpData>.Instance.GetRechargeBySid((int)item["sid"]);
                // Entries whose type is not 1, 2 or 3 go into no queue and are not shown.
                switch (rechargeActivity.type)
                {
                    case 1:
                        qu1.Enqueue(item);
                        break;
                    case 2:
                        qu2.Enqueue(item);
                        break;
                    case 3:
                        qu3.Enqueue(item);
                        break;
                }
            }

            if (qu1.Count > 0)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                go.GetComponent<GiftItem>().SetRechargeItem(qu1);
            }

            if (qu2.Count > 0)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                go.GetComponent<GiftItem>().SetRechargeItem(qu2);
            }

            if (qu3.Count > 0)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/HUD/GiftItemInfo", GiftItemGrid.transform);
                go.GetComponent<GiftItem>().SetRechargeItem(qu3);
            }
        }

        /// <summary>
        /// The callback runs after the base close has finished, and only when one was given.
        /// </summary>
        public override void close()
        {
            base.close();
            if (CallBack != null)
                CallBack();
        }


        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            transform.FindChild("TitleText").GetComponent<Text>().text = Framework.Common.Singleton<Framework.Language.LanguageSystem>.Instance.getText("HUD", "GiftTitle");
            transform.FindChild("TipsText").GetComponent<Text>().text = Framework.Common.Singleton<Framework.Language.LanguageSystem>.Instance.getText("RankActiveDialog", "closeTips");
        }

    }
}
