/*
 * ShopVo holds purchase limits and cooldown counters and keeps mallInfo as raw JsonData;
 * ShopItemVo is one shop item entry.
 */
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
    public class ShopVo
    {
        public int limitTimes;
        public int usedTimes;
        public int cdTime;
        public int cd;
        public JsonData mallInfo;
    }

    public class ShopItemVo
    {
        public int id;
        public int item_id;
        public int type;
        public int count;
        public int price;
        public int discount;
        public int bought;
        public int chance;
    }
}
