namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// Starts at 1, so default(EquipmentSubType) is 0 and matches no member. Weapons are split into
    /// Knife and Sword, so values do not line up with EquipmentPart.
    /// </summary>
    public enum EquipmentSubType
    {
        /// <summary>
        /// 刀
        /// </summary>
        Knife = 1,

        /// <summary>
        /// 剑
        /// </summary>
        Sword = 2,

        /// <summary>
        /// 头盔
        /// </summary>
        Helmet = 3,

        /// <summary>
        /// 衣服
        /// </summary>
        Clothe = 4,

        /// <summary>
        /// 裤子
        /// </summary>
        Pant = 5,

        /// <summary>
        /// 腰带
        /// </summary>
        Belt = 6,

        /// <summary>
        /// 鞋
        /// </summary>
        Shoe = 7,

        /// <summary>
        /// 戒指
        /// </summary>
        Ring = 8,

        /// <summary>
        /// 项链
        /// </summary>
        Necklace = 9,

        /// <summary>
        /// 护符
        /// </summary>
        Jade = 10
    }
}
