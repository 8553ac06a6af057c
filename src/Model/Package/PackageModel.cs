/*
 * Keeps the client's copy of the player's bag. A server fetch fills PackageVO, and its setter
 * moves the item array into the BagItems list. Every later add, consume, delete or modify then
 * edits that list by userItemId and fires PackageDataChanged. Single-item methods take a notice
 * flag, so batch methods can turn off per-item events and raise one event at the end;
 * ModifyPackage runs the delete, update and add batches in that order. BagItems stays null until
 * PackageVO is first assigned, so the bag must be fetched before it is edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// One shared instance through Singleton, so every caller reads and edits the same bag list.
    /// </summary>
    class PackageModel : Singleton<PackageModel>, IModel
    {
        private PackageVO _packageVO;
        /// <summary>
        /// Raised when the whole bag is replaced, after each single-item edit whose notice flag is
        /// true, and once after each batch, even an empty one.
        /// </summary>
        public event Action PackageDataChanged;

        public PackageVO PackageVO
        {
            get { return _packageVO; }
            set
            {
                // The incoming bagInfo must not be null, since ToList is called on it. Its items
                // are copied into a new list and the array is cleared, so BagItems is the only
                // place the items are kept and edited.
                _packageVO = value;

                BagItems = _packageVO.bagInfo.ToList();
                _packageVO.bagInfo = null;
                if (PackageDataChanged != null)
                    PackageDataChanged();
            }
        }

        public int Slot
        {
            // Reads as 0 before any bag data arrives; the setter writes straight through and needs
            // PackageVO to be set.
            get { return _packageVO == null ? 0 : _packageVO.slot; }
            set { _packageVO.slot = value; }
        }
        // 包裹是不是满了
        public bool IsFull
        {
            get
            {
                // A slot count of 0, which is also what Slot reads before data arrives, counts as
                // full.
                if (Slot == 0)
                {
                    return true;
                }

                // Each BagItems entry takes one slot, so with Slot 20 and 20 entries the bag is
                // full; stacking more num onto an existing entry does not use another slot.
                if(Slot == BagItems.Count)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 包裹下物品数据
        /// </summary>
        public List<PackageInfoVO> BagItems { get; private set; }

        public List<PackageInfoVO> BagSortedItems
        {
            get
            {
                // Sorts BagItems in place and returns that same list, so reading this property
                // also reorders BagItems for every other reader.
                BagItems.Sort((PackageInfoVO vo, PackageInfoVO itemVO) =>
                {
                    // Higher quality comes first, so quality 5 sorts before 3; ties then go by
                    // ascending type, sub_type and itemId. Entries equal on all four may land in
                    // either order, since List.Sort is not stable.
                    int result = itemVO.ItemVO.quality - vo.ItemVO.quality;
                    if (result != 0)
                        return result;

                    result = vo.ItemVO.type - itemVO.ItemVO.type;
                    if (result != 0)
                        return result;

                    result = vo.ItemVO.sub_type - itemVO.ItemVO.sub_type;
                    if (result != 0)
                        return result;

                    result = vo.itemId - itemVO.itemId;
                    if (result != 0)
                        return result;

                    return 0;
                });
                return BagItems;
            }
        }

        public PackageInfoVO GetItemByUserItemId(int userItemId)
        {
            return BagItems.FirstOrDefault(info => info.userItemId == userItemId);
        }

        /// <summary>
        /// 根据物品id拿包裹物品
        /// </summary>
        public PackageInfoVO GetItemByItemId(int itemId)
        {
            // Several entries can share an itemId; only the first in current list order is
            // returned, and that order changes when BagSortedItems is read.
            return BagItems.FirstOrDefault(info => info.itemId == itemId);
        }

        public void AddPackageItem(PackageInfoVO vo, bool notice = true)
        {
            // Entries merge by userItemId: with an existing num of 3 and vo.num 2, the entry
            // becomes 5 and vo itself is not stored.
            PackageInfoVO item = GetItemByUserItemId(vo.userItemId);
            if (item == null)
            {
                BagItems.Add(vo);
            }
            else
            {
                item.num += vo.num;
            }

            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        public void AddPackageItem(int userItemId, int num, bool notice = true)
        {
            // This overload only tops up an existing entry; an unknown userItemId logs an error
            // and returns without raising the event.
            PackageInfoVO item = GetItemByUserItemId(userItemId);
            if (item == null)
            {
                Debug.LogError("向包裹里已存在的物品添加数量，找不到物品");
                return;
            }
            item.num += num;
            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        public void AddPackageItems(PackageInfoVO[] vos)
        {
            // vos must not be null; items are added with notice off so listeners get one event for
            // the whole batch.
            foreach (PackageInfoVO vo in vos)
            {
                AddPackageItem(vo, false);
            }
            if (PackageDataChanged != null)
                PackageDataChanged();
        }

        public void ConsumePackageItem(PackageInfoVO vo, bool notice = true)
        {
            PackageInfoVO item = GetItemByUserItemId(vo.userItemId);
            if (item == null)
            {
                Debug.LogError("消耗虚无的包裹物品userItemId： " + vo.userItemId);
                return;
            }
            // Consuming 5 from an entry holding 5 leaves 0, which removes the entry; consuming
            // more than is held also removes it rather than leaving a negative count.
            item.num -= vo.num;
            if (item.num <= 0)
            {
                BagItems.Remove(item);
            }
            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        /// <summary>
        /// Same rule as the VO overload, with the amount passed in directly.
        /// </summary>
        public void ConsumePackageItem(int userItemId, int num, bool notice = true)
        {
            PackageInfoVO item = GetItemByUserItemId(userItemId);
            if (item == null)
            {
                Debug.LogError("消耗虚无的包裹物品userItemId： " + userItemId);
                return;
            }
            item.num -= num;
            if (item.num <= 0)
            {
                BagItems.Remove(item);
            }
            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        public void DelPackageItem(PackageInfoVO vo, bool notice = true)
        {
            PackageInfoVO item = GetItemByUserItemId(vo.userItemId);
            if (item == null)
            {
                Debug.LogError("删除虚无的包裹物品： " + vo.userItemId);
                return;
            }
            // Like consuming, this subtracts vo.num and removes the entry only when nothing is
            // left, so a partial count deletes only part of the stack.
            item.num -= vo.num;
            if (item.num <= 0)
            {
                BagItems.Remove(item);
            }
            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        /// <summary>
        /// userItemid和包裹的物品有一致就删除
        /// </summary>
        public void DelPackageItem(int userItemId, bool notice = true)
        {
            PackageInfoVO item = GetItemByUserItemId(userItemId);
            if (item == null)
            {
                Debug.LogError("删除虚无的包裹物品 userItemId： " + userItemId);
                return;
            }

            // Removes the whole entry, whatever its num.
            BagItems.Remove(item);
            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        public void DelPackageItems(PackageInfoVO[] vos)
        {
            foreach (PackageInfoVO vo in vos)
            {
                DelPackageItem(vo, false);
            }
            if (PackageDataChanged != null)
                PackageDataChanged();
        }

        public void ModifyPackageItem(PackageInfoVO vo, bool notice = true)
        {
            // Replaces the entry with the given vo: the old entry is removed and vo appended, so
            // the item moves to the end of the list. When no match exists, the error is logged and
            // vo is still appended, since Remove finds nothing.
            PackageInfoVO item = GetItemByUserItemId(vo.userItemId);
            if (item == null)
            {
                Debug.LogError("修改虚无的包裹物品userItemId： " + vo.userItemId);
            }
            BagItems.Remove(item);
            BagItems.Add(vo);
            if (notice && PackageDataChanged != null)
                PackageDataChanged();
        }

        public void ModifyPackageItems(PackageInfoVO[] vos)
        {
            foreach (PackageInfoVO vo in vos)
            {
                ModifyPackageItem(vo, false);
            }
            if (PackageDataChanged != null)
                PackageDataChanged();
        }

        public void ModifyPackage(PackageChangeVO vo)
        {
            // Deletes run before updates and adds, so an id present in both delItems and addItems
            // ends up added back. Each batch raises its own event, so one change can raise up to
            // three.
            if (vo.delItems != null)
            {
                DelPackageItems(vo.delItems);
            }
            if (vo.updateItems != null)
            {
                ModifyPackageItems(vo.updateItems);
            }
            if (vo.addItems != null)
            {
                AddPackageItems(vo.addItems);
            }
        }

        /// <summary>
        /// 按类型 子类型搜
        /// </summary>
        public List<PackageInfoVO> GetItemsByType(ItemType type, int subType)
        {
            // Returns null rather than an empty list before the bag has loaded.
            if (BagItems == null)
                return null;

            return BagItems.Where(vo => (vo.ItemVO.type == (int)type) && (vo.ItemVO.sub_type == subType)).ToList();
        }

        /// <summary>
        /// 通过品质搜
        /// </summary>
        public List<PackageInfoVO> GetItemsByQuality(ItemType type, int quality)
        {
            if (BagItems == null)
                return null;

            // Keeps items of the given type whose quality is at or above the threshold, so quality
            // 3 matches 3, 4 and 5.
            return BagItems.Where(vo => (vo.ItemVO.type == (int)type) && ((vo.ItemVO.quality >= quality))).ToList();
        }

        public int GetItemNumById(int itemId, bool isEffect = true)
        {
            if (BagItems == null)
                return 0;
            IEnumerable<PackageInfoVO> items;
            // With isEffect, an et of 0 counts as no limit, and entries whose et is at or before
            // the server's now are left out; without it, every entry with the itemId counts.
            if (isEffect)
            {
                int now = TimeManager.NowServer;
                items = BagItems.Where(item => (item.itemId == itemId && (item.et == 0 || item.et > now)));
            }
            else
            {
                items = BagItems.Where(t => t.itemId == itemId);
            }

            int count = 0;
            // Sums num across all matching entries, so two stacks of 3 and 4 with the same itemId
            // give 7.
            foreach (var item in items)
            {
                count += item.num;
            }
            return count;
        }

        public void GetBag()
        {
            HTTP.JsonAct(Config.UrlConfig.PACKAGE_GET, null, (GameResponse ret) =>
            {
                // Assigning through the property rebuilds BagItems and raises PackageDataChanged.
                PackageVO = ret.data.GetType<PackageVO>();
            });
        }
    }
}
