/*
 * Runs the destiny-chest draw screen. Awake sets the button label sprites. Init asks the server
 * which chests are in the pool, splits them by type into two lists, shows the player's chest-item
 * count, builds the prize grid and wires the buttons. The draw buttons check the local item count,
 * post a draw request and apply the returned inventory change before showing prizes. The record
 * button fetches the draw log and shows it in a scrolling dialog, and getItem turns each chest's
 * item string into a PackageInfoVO for the icons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Common;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Activity
{
    public class DestinyChestView : MonoBehaviour
    {
        public Button UseOneBtn;
        public Button UseTenBtn;
        public Button RecordBtn;
        public GameObject Grid;
        public Text ItemNumText;

        /// <summary>
        /// Pool entries whose type is anything other than 1.
        /// </summary>
        private List<DestinyChestVO> _chestList;
        /// <summary>
        /// Pool entries of type 1, shown as their own block in the grid.
        /// </summary>
        private List<DestinyChestVO> _chestListWeapon;

        public DestinyChestView()
        {}

        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Activity/zi-QuanFuZhongJiangJiLu");
            transform.Find("RecordBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Activity/zi-TuiYanJinBi1Ci");
            transform.Find("BottomBtn/UseOneBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Activity/zi-TuiYanJinBi10Ci");
            transform.Find("BottomBtn/UseTenBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void Init()
        {
            HTTP.JsonAct("?act=DestinyChest.main", null, (ret) =>
            {
                // The server sends sids as strings; each is parsed and looked up in static data.
                string[] sids = ret.data["sids"].GetType<string[]>();
                _chestList = new List<DestinyChestVO>();
                _chestListWeapon = new List<DestinyChestVO>();
                for(int i=0;i<sids.Length;i++)
                {
                    DestinyChestVO chestVo= Singleton<StaticHttpData>.Instance.GetChestBySid(int.Parse(sids[i]));
                    if (chestVo.type!=1)
                    {
                        _chestList.Add(chestVo);
                    }else
                    {
                        _chestListWeapon.Add(chestVo);
                    }
                }
                // The count comes from PackageModel, so it reflects the bag as known locally.
                ItemNumText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("DestinyChestView", "ItemNumText",Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.DestinyChest,true));
                InitView();
                SetButton();
            });
        }

        private void InitView()
        {
            // Grid order is the first five of _chestList, then the first two of _chestListWeapon,
            // then the rest of _chestList from index 5. This expects at least five and two
            // entries, and type-1 entries beyond the second are not shown.
            for(int i=0;i<5;i++)
            {
                string item = _chestList[i].item;
                GameObject tmp = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform);
                // Every icon opens the item tips dialog with no extra data and
                // PropsButton.NullBtn.
                tmp.GetComponent<ItemIconView>().Init(getItem(item), (itemvo,extra) => {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn);
                });
            }
            //武器
            for (int i = 0; i < 2; i++)
            {
                string item = _chestListWeapon[i].item;
                GameObject tmp = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform);
                tmp.GetComponent<ItemIconView>().Init(getItem(item), (itemvo, extra) => {
                    DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn);
                });
            }

            for (int i = 5; i <_chestList.Count; i++)
            {
                string item = _chestList[i].item;
                GameObject tmp = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", Grid.transform);
                tmp.GetComponent<ItemIconView>().Init(getItem(item), (itemvo, extra) => { DialogSystem.Instance.ShowItemTipsDialog(itemvo, null, PropsController.PropsButton.NullBtn); });                
            }
        }

        # region 获取item  
        /// <summary>
        /// Parses id_num or id_num_level split on underscores, e.g. 1001_5_3 gives itemId 1001, num
        /// 5 and level 3. Fewer than two parts returns null, and a non-numeric part makes int.Parse
        /// throw.
        /// </summary>
        private PackageInfoVO getItem(string itemString)
        {
            string[] items = itemString.Split('_');
            if (items.Length < 2)
            {
                return null;
            }
            PackageInfoVO item = new PackageInfoVO();
            item.itemId = int.Parse(items[0]);
            item.num = int.Parse(items[1]);
            if(items.Length>2)
            {
                item.level= int.Parse(items[2]);
            }
            return item;
        }

        #endregion

        #region 获取记录
        private void GetRecord()
        {
            HTTP.JsonAct("?act=DestinyChest.getLogList", null, (ret) =>
            {
                string recordeText = string.Empty;
                // Indexed by the item's quality, so qualities 0 to 4 each select one of these
                // colors.
                string[] color = { "#ffffff", "#57F10B", "#3F90FF", "#E30BFD", "#FF7800" };
                List<JsonData> logList = ret.data["logList"].asList();
                for (int i = 0; i < logList.Count; i++)
                {
                    int time = (int)logList[i]["ct"];
                    // The Unix epoch converted to the device's local zone; adding the log time in
                    // seconds then gives a local timestamp.
                    System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

                    // Appending seven zeros multiplies the seconds by 10,000,000 ticks per second.
                    // For example, ct 60 becomes 600000000 ticks, which is one minute.
                    long timels = long.Parse(time.ToString() + "0000000");
                    System.TimeSpan toNow = new System.TimeSpan(timels);
                    System.DateTime targetDt = startTime.Add(toNow);

                    ItemVO itemVo = Singleton<StaticHttpData>.Instance.GetItem((int)logList[i]["itemId"]);
                    recordeText += Singleton<LanguageSystem>.Instance.getReplaceTxt("activity", "destiny chest record", targetDt.ToString("yyyy/MM/dd HH:mm"), logList[i]["name"], color[itemVo.quality],itemVo.name);
                    // Entries are separated by newlines, with none after the last.
                    if (i < logList.Count- 1)
                    {
                        recordeText += "\n";
                    }
                }
                DialogSystem.Instance.ShowLogScrollDialog(recordeText, Singleton<LanguageSystem>.Instance.getText("activity", "destiny chest record topname"));
            });
        }

        #endregion

        #region 
        private void SetButton()
        {
            // Clearing listeners first keeps a repeated Init from making one click start several
            // draws.
            UseOneBtn.onClick.RemoveAllListeners();
            UseTenBtn.onClick.RemoveAllListeners();
            RecordBtn.onClick.RemoveAllListeners();

            UseOneBtn.onClick.AddListener(() => OpenChest(1));
            UseTenBtn.onClick.AddListener(() => OpenChest(10));
            RecordBtn.onClick.AddListener(GetRecord);
        }

        private void OpenChest(int num)
        {
            // Each draw needs two chest items, so one draw needs 2 and ten draws need 20. With too
            // few, a notice is shown and no request is sent.
            if (Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.DestinyChest, true) < num * 2)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("DestinyChestView", "not_enough_coin"));
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("count", num);
            HTTP.JsonAct("?act=DestinyChest.draw", form, (ret) =>
            {
                // Inventory is updated before the prize dialog and the count text, so the
                // refreshed count includes the spent items.
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChange);
                }
                PackageInfoVO[] items= ret.data["award"]["items"].GetType<PackageInfoVO[]>();
                DialogSystem.Instance.ShowChestAward(items);
                // This refresh uses the current_coin text key, while Init uses ItemNumText.
                ItemNumText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("DestinyChestView", "current_coin", Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.DestinyChest, true));
            });
        }
        #endregion
    }
}
