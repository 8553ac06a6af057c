using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Model.Equipment
{
    /// <summary>
    /// 玩家身上的装备：按部位查、推荐、穿上、卸下
    /// </summary>
    public class EquipmentModel : Singleton<EquipmentModel>
    {
        /// <summary>
        /// 身上某部位的装备，没有时为null
        /// </summary>
        public EquipmentVO EquipmentByPart(EquipmentPart part)
        {
            return Singleton<UserModel>.Instance.GetUserEquipment(part);
        }

        public void SetEquipmentByPart(EquipmentPart part, PackageInfoVO item)
        {
            Singleton<UserModel>.Instance.SetUserEquipment(part, item);
        }

        /// <summary>
        /// 装备子类型能穿的部位
        /// </summary>
        public static bool IsPartOf(EquipmentPart part, int subType)
        {
            switch (part)
            {
                // Weapons accept both knives and swords.
                case EquipmentPart.weapon: return subType == (int)EquipmentSubType.Knife || subType == (int)EquipmentSubType.Sword;
                case EquipmentPart.helmet: return subType == (int)EquipmentSubType.Helmet;
                case EquipmentPart.clothe: return subType == (int)EquipmentSubType.Clothe;
                case EquipmentPart.pant: return subType == (int)EquipmentSubType.Pant;
                case EquipmentPart.belt: return subType == (int)EquipmentSubType.Belt;
                case EquipmentPart.shoe: return subType == (int)EquipmentSubType.Shoe;
                case EquipmentPart.ring1:
                // Both ring slots take the same ring sub type.
                case EquipmentPart.ring2: return subType == (int)EquipmentSubType.Ring;
                case EquipmentPart.necklace: return subType == (int)EquipmentSubType.Necklace;
                case EquipmentPart.jade: return subType == (int)EquipmentSubType.Jade;
            }
            // Parts not listed never accept anything.
            return false;
        }

        /// <summary>
        /// 包裹里能穿在该部位的装备，战斗力从高到低
        /// </summary>
        public List<EquipmentVO> GetEquipmentsByType(EquipmentPart part, bool onlyCanUse)
        {
            List<EquipmentVO> list = new List<EquipmentVO>();
            List<PackageInfoVO> bag = Singleton<PackageModel>.Instance.BagItems;
            // Returns an empty list, not null, when the bag has not been loaded.
            if (bag == null) return list;
            int level = Singleton<UserModel>.Instance.Level;
            foreach (PackageInfoVO info in bag)
            {
                if (info.ItemVO == null || info.ItemVO.type != (int)ItemType.Equipment) continue;
                if (!IsPartOf(part, info.ItemVO.sub_type)) continue;
                // onlyCanUse drops items whose required level is above the player's.
                if (onlyCanUse && info.ItemVO.level > level) continue;
                list.Add(info.EquipmentVO);
            }
            return list.OrderByDescending(vo => vo.Power).ToList();
        }

        /// <summary>
        /// 该部位推荐的装备：身上和包裹里能穿的装备中战斗力最高的一件，都没有时为null
        /// </summary>
        public EquipmentVO CommendEquipmentsByPart(EquipmentPart part)
        {
            EquipmentVO best = EquipmentByPart(part);
            foreach (EquipmentVO vo in GetEquipmentsByType(part, true))
            {
                // Strict greater-than keeps the equipped item when power is tied.
                if (best == null || vo.Power > best.Power)
                    best = vo;
            }
            return best;
        }

        /// <summary>
        /// 穿上包裹里的装备
        /// </summary>
        public void EquipFixup(EquipmentPart part, int itemId, int userItemId, Action callback)
        {
            // Looked up before the request so the reference survives if the package change removes
            // it from BagItems. When it is absent, a single-count item is built from the ids
            // passed in.
            PackageInfoVO item = Singleton<PackageModel>.Instance.GetItemByUserItemId(userItemId);
            if (item == null)
            {
                item = new PackageInfoVO { userItemId = userItemId, itemId = itemId, num = 1 };
            }
            WWWForm form = new WWWForm();
            form.AddField("type", part.ToString());
            form.AddField("userItemId", userItemId);
            HTTP.JsonAct("?act=Equip.fitup", form, ret =>
            {
                // Bag changes are applied, and PackageDataChanged fires, before the slot is
                // updated.
                Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                SetEquipmentByPart(part, item);
                if (callback != null) callback();
            }, true, false);
        }

        /// <summary>
        /// 卸下身上的装备，放回包裹
        /// </summary>
        public void UnloadEquip(EquipmentPart part, Action callback)
        {
            // Nothing is sent and the callback is not called when the part is empty.
            if (EquipmentByPart(part) == null) return;
            WWWForm form = new WWWForm();
            form.AddField("type", part.ToString());
            HTTP.JsonAct("?act=Equip.unload", form, ret =>
            {
                Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                SetEquipmentByPart(part, null);
                if (callback != null) callback();
            }, true, false);
        }
    }
}
