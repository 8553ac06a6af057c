/*
 * Names the button sets the item tips view can show. DialogSystem.ShowItemTipsDialog takes one of
 * these values, with NullBtn as its default.
 */
namespace Galletor.Hunter.Controller.Props
{
    /// <summary>
    /// 道具界面（PropsView）的按钮组
    /// </summary>
    public class PropsController
    {
        public enum PropsButton
        {
            //不显示按钮
            NullBtn = 0,
            //背包里的道具：出售、使用
            useItem = 1,
            //背包里的装备：出售、装备
            Package = 2,
            //材料、宝石：出售、关闭
            material = 3,
            //购买装备
            EquipBuy = 4,
            //身上的装备：卸下、更换、锻造
            AttrUser = 5,
            /// <summary>
            /// Alias with the same value, 5, as AttrUser, so either name selects one button set.
            /// </summary>
            EquipBtnInAttr = AttrUser,
            //购买道具
            ItemBuy = 6
        }
    }
}
