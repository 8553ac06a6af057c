using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Equipment
{
    /// <summary>
    /// 一件装备（包裹物品 + 装备配置）
    /// </summary>
    public class EquipmentVO
    {
        private readonly ItemVO _itemVO;
        private readonly int[] _gem;
        private readonly int _reforge;

        /// <summary>
        /// Values are read once from the package item; later changes to that item are not reflected
        /// here.
        /// </summary>
        public EquipmentVO(PackageInfoVO info)
        {
            ItemId = info.itemId;
            UserItemId = info.userItemId;
            Level = info.level;
            _gem = info.gem;
            _reforge = info.reforge;
            _itemVO = info.ItemVO;
        }

        public int ItemId { get; private set; }

        public int UserItemId { get; private set; }

        /// <summary>
        /// 强化等级（可改来预览强化后的战斗力）
        /// </summary>
        public int Level { get; set; }

        public string Name
        {
            get { return _itemVO.name; }
        }

        public string Icon
        {
            get { return _itemVO.icon; }
        }

        public int Quality
        {
            get { return _itemVO.quality; }
        }

        /// <summary>
        /// 使用等级
        /// </summary>
        public int RequireLevel
        {
            get { return _itemVO.level; }
        }

        /// <summary>
        /// 镶嵌宝石的战斗力
        /// </summary>
        public int gemPower
        {
            get
            {
                int power = 0;
                if (_gem == null) return power;
                foreach (int sid in _gem)
                {
                    // Zero marks an empty gem socket. Ids with no config are skipped too.
                    if (sid == 0) continue;
                    GemVO gem = Singleton<StaticHttpData>.Instance.GetGemBySid(sid);
                    if (gem != null) power += gem.power;
                }
                return power;
            }
        }

        /// <summary>
        /// 战斗力：装备属性（含强化加成）+ 宝石 + 洗炼
        /// </summary>
        public int Power
        {
            get
            {
                // Each reforge point adds 10. Example: gems worth 120 and reforge 3 give 150
                // before the equipment's own value at the current Level.
                int power = gemPower + _reforge * 10;
                EquipVO info = Singleton<StaticHttpData>.Instance.GetEquip(ItemId);
                // Without equipment config, only gems and reforge count.
                if (info == null) return power;
                return power + Galletor.Hunter.Controller.WeaponList.WeaponListDetail.BattleNum(info, Level);
            }
        }
    }
}
