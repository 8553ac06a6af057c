/*
 * Equipment stat record that is linked lazily to its item record in the shared static data.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class EquipVO
    {
        public int item_id;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;

        public int Id
        {
            get
            {
                return item_id;
            }
        }

        private ItemVO _itemVO;

        public ItemVO ItemVO
        {
            get
            {
                // Fetched on first use and then cached. A null lookup result is not kept, so the
                // lookup is retried on the next access.
                return _itemVO ?? (_itemVO = Singleton<Util.StaticHttpData>.Instance.GetItem(item_id));
            }
        }

        /// <summary>
        /// Returns null when the item has no equipment entry. Otherwise it attaches the given item,
        /// so ItemVO needs no lookup.
        /// </summary>
        public static EquipVO Parse(ItemVO itemVO)
        {
            EquipVO vo = Singleton<Util.StaticHttpData>.Instance.GetEquip(itemVO.itemId);
            if (vo != null)
                vo._itemVO = itemVO;
            return vo;
        }

        public EquipVO() { }
    }
}
