/*
 * Plain record of one exchange shop entry: item, purchase limit, price and gulid_lv.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ExcShopVO
    {
        public int id;
        public int type;
        public int item_id;
        public int limit_num;
        public int price;
        public int gulid_lv;

        public ExcShopVO() { }
    }
}
