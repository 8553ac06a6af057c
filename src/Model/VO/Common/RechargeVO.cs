/*
 * Record of one purchasable recharge product: its price, diamonds, product ids for each store and
 * a localized category name.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
    public class RechargeVO
    {
        public int id;
        public string icon;
        public int type;
        public string productid;//接入IOS的商品ID
        public string cc_productid; //接入安卓时CC对应的商品ID
        public string yyh_productid; //接入安卓时应用汇对应的商品ID
        public int rmb; //充值商品的人民币价格
        public int diamond; //充值商品赠送的钻石数量
        public int double_reward; //是否可双倍领取: 0-否 1-是
        public string pay_code; //传给移动SDK的支付代码
        public string lenovo_id; // [lenovo_id] => 31275 联想支付接入时使用的价目参数
        public string product_name; //产品名称
        public string desc;
        public string pyw_productid;

        private string _categoryNameName = string.Empty;
        public string CategoryName
        {
            get
            {
                // Loaded lazily from the recharge language section using the key type plus the
                // number, so type 2 reads type2. An empty result is not kept and is looked up
                // again on the next access.
                if (string.IsNullOrEmpty(_categoryNameName))
                {
                    _categoryNameName = Singleton<LanguageSystem>.Instance.getText("recharge", "type" + type);
                }
                return _categoryNameName;
            } 
        }
    }
}
