/*
 * Drives the bag screen. Init asks the model for bag data when none is loaded. Show resets to the
 * first page and rebuilds the grid: cells are sized to GridCount and filled first from the sorted
 * item list, then with empty open slots, then with locked slots. Turning pages only moves the
 * scroll rect and does not rebuild cells. Using an item or opening slots posts to the server, and
 * each reply updates PackageModel before a dialog or a redraw follows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Package;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// 包裹：格子列表、使用物品、开启格子
    /// </summary>
    public class PackageController : BasicSceneController<PackageView>
    {
        private const string ItemPrefabPath = "GUI/Package/PackageItem";
        //每页格子数
        private const int PageSize = 25;

        private static readonly PackageController mInstance = new PackageController();

        public static PackageController Instance
        {
            get { return mInstance; }
        }

        //引导：装备强化、宝石镶嵌
        public bool equip_levelup_guide = false;
        public bool inlay_guide = false;

        /// <summary>
        /// Zero-based page index, kept within 0 to PageCount-1 by TurnPage.
        /// </summary>
        private int _page;

        public void Init()
        {
            if (Singleton<PackageModel>.Instance.PackageVO == null)
            {
                Singleton<PackageModel>.Instance.GetBag();
            }
        }

        public override void Show()
        {
            base.Show();
            _page = 0;
            InitPackage();
        }

        protected override void OnBind(PackageView view)
        {
            base.OnBind(view);
            view.LeftBtn.onClick.AddListener(() => TurnPage(-1));
            view.RightBtn.onClick.AddListener(() => TurnPage(1));
            //打造、熔炼
            view.buildBtn.onClick.AddListener(() => ForgeController.Instance.InitForgeWithOutWeapon());
            view.smeltingBtn.onClick.AddListener(() => SmeltController.Instance.Show());
        }

        /// <summary>
        /// 格子总数：已开启的 + 可开启的
        /// </summary>
        private int GridCount
        {
            get
            {
                int slot = Singleton<PackageModel>.Instance.Slot;
                int all = Singleton<StaticHttpData>.Instance.GetAllBags().Count;
                // Example: 30 open slots and 50 configured bags give 50 cells. If the slot count
                // is larger than the table, the slot count is used.
                return all > slot ? all : slot;
            }
        }

        /// <summary>
        /// 刷新包裹格子
        /// </summary>
        public void InitPackage()
        {
            // IsViewAlive is checked instead of View, because reading View would create a view
            // just to fill it.
            if (!IsViewAlive || Singleton<PackageModel>.Instance.BagItems == null) return;
            PackageModel model = Singleton<PackageModel>.Instance;
            List<PackageInfoVO> items = model.BagSortedItems;
            Transform grid = View.Grid.transform;
            int count = GridCount;
            // Extra cells are detached before Destroy because Destroy only takes effect at the end
            // of the frame. Without SetParent(null), childCount would not drop and this loop would
            // not end.
            while (grid.childCount > count)
            {
                Transform child = grid.GetChild(grid.childCount - 1);
                child.SetParent(null);
                Object.Destroy(child.gameObject);
            }
            while (grid.childCount < count)
            {
                GameObject go = Object.Instantiate(Resources.Load(ItemPrefabPath)) as GameObject;
                // Each new cell is named by its index.
                go.name = grid.childCount.ToString();
                go.transform.SetParent(grid);
                go.transform.localScale = Vector3.one;
            }
            bool firstLock = true;
            for (int i = 0; i < count; i++)
            {
                PackageItem item = grid.GetChild(i).GetComponent<PackageItem>();
                // Reused cells are reset to unlocked first, so a cell that was locked on an
                // earlier draw can show an item or an empty slot.
                item.UnlockGrid();
                // Example with 12 items, Slot 30 and GridCount 50: cells 0-11 hold items, 12-29
                // are empty open slots, and 30-49 are locked.
                if (i < items.Count)
                {
                    item.SetItem(items[i], i);
                }
                else if (i < model.Slot)
                {
                    item.ItemInfo = null;
                    item.transform.FindChild("Num").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    item.ItemInfo = null;
                    item.InitLockGrid(i);
                    // Only the first locked cell shows a countdown, and only while nextOpenTime is
                    // still ahead of server time. firstLock is cleared after that cell either way.
                    if (firstLock && model.PackageVO.nextOpenTime > TimeManager.NowServer)
                    {
                        item.SetCountdownTime(model.PackageVO.nextOpenTime);
                    }
                    firstLock = false;
                }
            }
            // Shows used slots over open slots, for example 12/30.
            View.text.text = string.Format("{0}/{1}", items.Count, model.Slot);
            ShowPage();
        }

        private int PageCount
        {
            // Ceiling division with a minimum of one page: 50 cells give (50+24)/25 = 2 pages, 51
            // cells give 3, and 0 cells give 1.
            get { return Mathf.Max(1, (GridCount + PageSize - 1) / PageSize); }
        }

        private void TurnPage(int step)
        {
            _page = Mathf.Clamp(_page + step, 0, PageCount - 1);
            ShowPage();
        }

        private void ShowPage()
        {
            View.PageText.text = string.Format("{0}/{1}", _page + 1, PageCount);
            View.LeftBtn.interactable = _page > 0;
            View.RightBtn.interactable = _page < PageCount - 1;
            if (PageCount > 1)
            {
                // A normalized position of 1 is the top, so page 0 maps to 1 and the last page
                // maps to 0. With 3 pages, page 1 maps to 0.5. The PageCount > 1 guard avoids
                // dividing by zero.
                View.SRect.verticalNormalizedPosition = 1f - (float)_page / (PageCount - 1);
            }
        }

        /// <summary>
        /// 包裹中物品所在的格子，没有时为-1
        /// </summary>
        public int GetIteminBag(int itemId)
        {
            if (Singleton<PackageModel>.Instance.BagItems == null) return -1;
            // The index in BagSortedItems equals the cell index, because InitPackage puts items[i]
            // into cell i. The first match is returned.
            return Singleton<PackageModel>.Instance.BagSortedItems.FindIndex(info => info.itemId == itemId);
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        public void useItem(PackageInfoVO item)
        {
            if (item == null) return;
            // The level is checked against the local user model before any request is made.
            if (Singleton<UserModel>.Instance.Level < item.ItemVO.level)
            {
                DialogSystem.Instance.ShowConfirmDialog(string.Format("Lv{0}才能使用", item.ItemVO.level));
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("userItemId", item.userItemId);
            // Each use consumes one unit.
            form.AddField("num", 1);
            HTTP.JsonAct("?act=Package.useItem", form, ret =>
            {
                // The bag change is applied to the model first. The dialog then shows the award
                // when one is returned, or otherwise a plain note with the item name.
                if (ret.data["packageChange"] != null)
                {
                    Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                }
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], "使用成功", "恭喜你获得了：");
                }
                else
                {
                    DialogSystem.Instance.ShowConfirmDialog("使用了" + item.ItemVO.name);
                }
            }, true, false);
        }

        /// <summary>
        /// 开启格子：点击锁住的格子时花钻石开到该格，倒计时结束时免费开一格
        /// </summary>
        public void OpenLockGrid(int gridNum, bool isClick)
        {
            PackageModel model = Singleton<PackageModel>.Instance;
            int slot = model.Slot;
            // A grid that is already open is ignored.
            if (gridNum < slot) return;
            if (!isClick)
            {
                // A call that is not a click means the free timer ran out, so one grid is opened
                // for zero diamonds.
                RequestOpenGrid(1, 0);
                return;
            }
            // Example: with Slot 30, a click on grid 32 opens 3 grids, numbers 30 to 32.
            int num = gridNum - slot + 1;
            // While gridNum is within the configured bag table, the price comes from
            // GetAllBagsPrice(slot, gridNum + 1), for example (30, 33). Past the table, each grid
            // costs slotPrice.
            int price = Singleton<StaticHttpData>.Instance.GetAllBags().Count > gridNum
                ? Singleton<StaticHttpData>.Instance.GetAllBagsPrice(slot, gridNum + 1)
                : model.PackageVO.slotPrice * num;
            PackageDialog dialog = MonoView.Create<PackageDialog>().View;
            dialog.init(string.Format("开启{0}个格子需要花费", num), price.ToString(), () =>
            {
                // Diamonds are checked when the player confirms, against the price fixed when the
                // dialog opened.
                if (Singleton<UserModel>.Instance.Diamond < price)
                {
                    DialogSystem.Instance.ShowConfirmDialog("钻石不足！");
                    return;
                }
                RequestOpenGrid(num, price);
            }, null);
            DialogSystem.Instance.Show(dialog);
        }

        private void RequestOpenGrid(int num, int price)
        {
            WWWForm form = new WWWForm();
            form.AddField("num", num);
            form.AddField("diamond", price);
            HTTP.JsonAct("?act=Package.openGrid", form, ret =>
            {
                PackageModel model = Singleton<PackageModel>.Instance;
                // The reply sets the new slot count and next free-open time, and the grid is then
                // redrawn from those values.
                model.Slot = ret.data["slot"].GetType<int>();
                model.PackageVO.nextOpenTime = ret.data["nextOpenTime"].GetType<int>();
                InitPackage();
            }, true, false);
        }
    }
}
