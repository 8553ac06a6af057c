/*
 * Runs the smelting screen. Show reads the player's smelting points, rebuilds six empty slot
 * widgets and gathers the bag's equipment sorted lowest first. It then places low-quality pieces
 * into the slots. AddItemToList and RemoveFromChooseList keep ChooseItemList and the hasRareItem
 * flag in step with what the slots hold, and getChooseList offers the bag items not yet chosen.
 * Smelting sends the chosen user item ids to the server, applies the returned package change and
 * points, shows the result, and then rebuilds the lists and refills the slots.
 */
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Smelt;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Util;
using System;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Package;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Smelt
{
    public class SmeltController : BasicSceneController<SmeltView>
    {
        /// <summary>
        /// Equipment from the bag in ascending order, as built by GetLToHList; it stays null until
        /// GetBagList first runs, and ChooseLSix and getChooseList both read it.
        /// </summary>
        private List<PackageInfoVO> BagItemList;
        /// <summary>
        /// Items currently placed in the slots; AddItemToList checks Contains, so an item appears
        /// at most once.
        /// </summary>
        private List<PackageInfoVO> ChooseItemList = new List<PackageInfoVO>();
        /// <summary>
        /// Local copy of the player's points, seeded from UserModel on Show and raised by each
        /// server smelting reward.
        /// </summary>
        private int SmeltPoint;
        /// <summary>
        /// Set when an item above Good quality is added, so that OnSmeltBtnClick asks for
        /// confirmation; it is reset on Show and whenever slots are emptied after a bag refresh or
        /// a smelt.
        /// </summary>
        private bool hasRareItem = false;

        #region constructer

        private static readonly SmeltController mInstance = new SmeltController();

        public SmeltController()
        {

        }

        public static SmeltController Instance
        {
            get { return mInstance; }
        }

        #endregion

        public override void Show()
        {
            base.Show();
            ChooseItemList.Clear();
            hasRareItem = false;

            ChooseItemList.Clear();
            SmeltPoint = UserModel.Instance.Smelting;
            RefreshSmelting();
            // Runs before SetEquipIcon, so its slot loop works on the slots left from the previous
            // showing; SetEquipIcon then destroys them and creates six new ones for ChooseLSix to
            // fill.
            GetBagList();
            SetEquipIcon();
            ChooseLSix();
        }

      

        private void SetEquipIcon()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
            RemoveAllChild(View.SmeltMartialPanel);
            // Six slots are created here, and ChooseLSix and SmeltBtn address children 0 to 5 by
            // index, so these counts must stay equal.
            for (int i = 0; i < 6; i++)
            {
                var obj = CreateUi("GUI/Smelt/SmeltMartialDetail",View.SmeltMartialPanel);
                obj.GetComponent<SmeltItemDetail>().SetButton();
            }
        }

       
        /// <summary>
        ///  获取背包内装备列表
        /// </summary>
        public void GetBagList()
        {
            // Rebuilds BagItemList from the package model, then empties every slot whose widget
            // reports no item.
            GetLToHList(PackageModel.Instance.BagItems);

            //重新进入背包后，刷新界面
            for (int i = 0; i < View.SmeltMartialPanel.transform.childCount; i++)
            {
                var obj = View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().hasItem();
                if (!obj)
                {
                    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
            }
        }

        /// <summary>
        /// 刷新炼炉中熔能
        /// </summary>
        private void RefreshSmelting()
        {
            View.SmeltNumText.text = SmeltPoint.ToString();
        }

        /// <summary>
        /// 从低到高选择6件装备
        /// </summary>
        private void ChooseLSix()
        {
            // With no equipment at all, the player hears the error sound and sees a dialog, and
            // the slots are left untouched.
            if (BagItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                DialogSystem.Instance.ShowConfirmDialog("主宰背包已空，请改日再来！");
                return;
            }
            ChooseItemList.Clear();
		    // Slot i receives BagItemList[i], so a skipped item leaves a gap rather than shifting
		    // later items up. Example: with four items where item 2 is above Good, slots 0, 1 and
		    // 3 are filled, slot 2 keeps its old state, and slots 4 and 5 are skipped by the
		    // break.
		    for (int i = 0; i < 6; i++)
		    {
			    if (i >= BagItemList.Count)
			    {
				    break;
			    }
			    if (BagItemList[i].ItemVO.quality > ItemQuality.Good)
			    {   //依次填充背包装备       
				    continue;
			    }

			    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().SetItem(BagItemList[i]);
		    }
        }

        /// <summary>
        /// 将背包内装备排序后转为list
        /// </summary>
        /// <param name="list"></param>
        private void GetLToHList(IEnumerable<PackageInfoVO> list)
        {
            // Only entries whose item type is Equipment can be smelted; everything else in the bag
            // is ignored.
            var requiredList = list.Where(
                 info =>
                     (info.ItemVO.type == (int)ItemType.Equipment)
                 ).ToList();

            // Ascending order by item quality, then the item definition's level, then the entry's
            // own level, then itemId. Example: qualities 1 and 2 give 1 - 2 = -1, so the
            // lower-quality item comes first.
            requiredList.Sort(
                (vo, itemVo) => (vo.ItemVO.quality - itemVo.ItemVO.quality) != 0
                    ? vo.ItemVO.quality - itemVo.ItemVO.quality
                    : (vo.ItemVO.level - itemVo.ItemVO.level) != 0
                        ? vo.ItemVO.level - itemVo.ItemVO.level
                        : (vo.level - itemVo.level) != 0 ? vo.level - itemVo.level : vo.itemId - itemVo.itemId
                        );

            BagItemList = requiredList;
        }

        /// <summary>
        /// Swaps ItemToRemove out of the selection when it is given, then adds ItemToAdd unless it
        /// is already chosen, raising hasRareItem for items above Good.
        /// </summary>
        public void AddItemToList(PackageInfoVO ItemToAdd, PackageInfoVO ItemToRemove) {
            //装备替换
            if (ItemToRemove != null)
            {
                ChooseItemList.Remove(ItemToRemove);
            }
            if(!ChooseItemList.Contains(ItemToAdd)){
                if (ItemToAdd.ItemVO.quality > ItemQuality.Good)
                {
                    hasRareItem = true;
                }
                ChooseItemList.Add(ItemToAdd);
            }
        }

        /// <summary>
        /// Removes the item only if it is present; other entries are left as they are.
        /// </summary>
        public void RemoveFromChooseList(PackageInfoVO ItemToRemove)
        {
            if (ChooseItemList.Contains(ItemToRemove))
            {
                ChooseItemList.Remove(ItemToRemove);
            }
        }

        /// <summary>
        /// 获取选择框列表以外的装备列表
        /// </summary>
        /// <returns></returns>
        public List<PackageInfoVO> getChooseList()
        {
            // Builds a new list on every call, keeping BagItemList's sorted order and leaving out
            // chosen items.
            List<PackageInfoVO> tempList = new List<PackageInfoVO>();
            foreach (var vo in BagItemList)
            {
                if (ChooseItemList.Contains(vo))
                {
                    continue;
                }
                tempList.Add(vo);
            }
            return tempList;
        }

        #region button methods
        /// <summary>
        /// 炼化按钮回调
        /// </summary>
        private void SmeltBtn()
        {
            // Nothing chosen means no request is sent; only the error sound plays.
            if (ChooseItemList.Count == 0)
            {
                AudioManager.Instance.PlayError();
                return;
            }
            // Joins the ids with underscores, so ids 12 and 34 become "12_34_" and then "12_34";
            // the count check above ensures there is a trailing underscore to cut.
            var itemIdList = string.Empty;
            for (int i = 0; i < ChooseItemList.Count; i++)
            {
                itemIdList += ChooseItemList[i].userItemId + "_";
            }
            //去除最后一个下划线
            itemIdList = itemIdList.Substring(0, itemIdList.Length - 1);

            var form = new WWWForm();
            form.AddField("userItemIds", itemIdList);
            HTTP.JsonAct("?act=Equip.smelting", form, ret =>
            {
                //增减道具
                PackageChangeVO packagechange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                // The package change is applied before GetBagList rereads the bag below, so
                // smelted items are gone from the refreshed list.
                PackageModel.Instance.ModifyPackage(packagechange);

                int getsmelt = ret.data["add_smelting"].GetType<int>();
                SmeltPoint += getsmelt;
                RefreshSmelting();

                // Items gained from smelting are taken from the same package change and passed to
                // the result dialog together with the points.
                PackageInfoVO[] getEquip = packagechange.addItems;
                ShowSmeltingResult(getsmelt, getEquip);

                BagItemList.Clear();
                ChooseItemList.Clear();
                //重新刷新列表
                GetBagList();
                // All six slots are emptied before ChooseLSix refills them from the refreshed bag.
                for (int i = 0; i < 6; i++)
                {
                    View.SmeltMartialPanel.transform.GetChild(i).GetComponent<SmeltItemDetail>().DestoryItem();
                    hasRareItem = false;
                }
                ChooseLSix();
            }, true, false);

        }

        /// <summary>
        /// 显示炼化结果
        /// </summary>
        /// <param name="point"></param>
        /// <param name="info"></param>
        private void ShowSmeltingResult(int point,PackageInfoVO[] info) {
            View.SmeltResult.GetComponent<SmeltResultDialog>().Init(point,info);
        }

        #region button call
        public void OnChangeBtnClick(GameObject o)
        {
            ShopController.Instance.InitShop(ShopController.ShopType.Smelt,ShopController.SubNormalShopType.Normal);
        }

        public void OnFillAllBtnClick(GameObject o)
        {
            ChooseLSix();
        }

        public void OnSmeltBtnClick(GameObject o)
        {
            // A selection containing an item above Good quality needs the player's confirmation
            // before SmeltBtn runs.
            if (hasRareItem)
            {
                DialogSystem.Instance.ShowAffirmDialog("主宰选取的装备中含有紫色以上的物品，是否继续？", "确认", delegate
                {
                    SmeltBtn();
                });
            }
            else {
                SmeltBtn();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Wires the change, fill and smelt buttons to their handlers.
        /// </summary>
        protected override void OnBind(SmeltView view)
        {
            base.OnBind(view);
            //换一批点击
            EventTriggerListener.Get(view.ChangeViewButton.gameObject).onClick = OnChangeBtnClick;
            //填满点击
            EventTriggerListener.Get(view.FillButton.gameObject).onClick = OnFillAllBtnClick;
            //炼化点击
            EventTriggerListener.Get(view.SmeltButton.gameObject).onClick = OnSmeltBtnClick;
        }

        /// <summary>
        /// Loads and instantiates a prefab, parents it when a parent is given, and resets scale,
        /// position, rotation and sizeDelta, so that with stretched anchors it takes its parent's
        /// size.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object t = Resources.Load(prefabPath);
            GameObject res = Object.Instantiate(t) as GameObject;
            if (parent != null)
            {
                res.transform.SetParent(parent.transform);
            }
            res.transform.localScale = Vector3.one;
            res.transform.localPosition = Vector3.zero;
            res.transform.localEulerAngles = Vector3.zero;
            res.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return res;
        }


        /// <summary>
        /// 删除列表所有子节点
        /// </summary>
        /// <param name="parentGameObject"></param>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Each child is detached before Destroy because Destroy takes effect at the end of the
            // frame; without SetParent(null), childCount would never drop and the loop would not
            // end.
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                Object.Destroy(child.gameObject);
            }
        }
    }
}
