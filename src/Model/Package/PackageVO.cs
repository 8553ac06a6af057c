/*
 * Holds the bag data as the server sends it. PackageVO carries the slot data and the raw item
 * array that PackageModel moves into its list, and each PackageInfoVO is one entry keyed by
 * userItemId whose static item data is looked up by itemId.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Package
{
    public class PackageVO
    {
        public int slot;
        public int nextOpenTime;
        public int slotPrice;
        public PackageInfoVO[] bagInfo;
    }
    public class PackageInfoVO
    {
        public int userItemId;
        public int itemId;
        public int level;
        public int num;
        public long et;
        public int[] gem;
        public int reforge;
        private ItemVO _itemVO;

        public ItemVO ItemVO
        {
            get
            {
                // The cached ItemVO is fetched again when it is missing or when itemId has changed
                // since the last lookup.
                if (_itemVO == null || _itemVO.itemId != itemId)
                {
                    _itemVO = Singleton<StaticHttpData>.Instance.GetItem(itemId);
                }

                return _itemVO;
            }
        }

        public EquipmentVO EquipmentVO
        {
            get
            {
                // Builds a new EquipmentVO on every read.
                return new EquipmentVO(this);
            }
        }

        public override string ToString()
        {
            return string.Format("userItemId:{0}, itemId:{1}, level{2}, num{3}", userItemId, itemId, level, num);
        }
    }
}
