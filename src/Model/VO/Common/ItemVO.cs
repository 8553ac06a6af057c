namespace Galletor.Hunter.Model.VO.Common
{
    public class ItemVO
    {
        /// <summary>
        /// sid and most numeric-looking columns are kept as strings; itemId turns sid into an int.
        /// </summary>
        public string sid;
        public string name;
        public string desc;
        public string icon;
        public int type;//类型 1武器 2衣服 3腰带 4头盔 5鞋 6裤 7项链 8戒指 9手镯 10精灵 11 技能 12铸造材料 13靓号 14靓音 15药水 16宝箱 17钥匙
        public int sub_type;//子类型
        public int level;//使用等级
        public int quality;//品质 0白色1绿色2蓝色3紫色4金色5黑色
        public string buy_price;//购买价格
        public string sale_price;//出售价格
        public string career_type;//专属职业 0无1战士2法师3道士
        public string need_broadcast;//使用是否需要广播
        public string dorp;//是否掉落
        public string max_lapnum;//最大封装数量
        public string max_usenum;//最大使用数量
        public string trigger_id;
        public string exp_num;
        public string glod_num;
        public string skill_id;
        public string ob_road;

        /// <summary>
        /// Parsed again on every read; int.Parse throws if sid is null or not a number.
        /// </summary>
        public int itemId
        {
            get
            {
                return int.Parse(sid);
            }
        }

    }
}
