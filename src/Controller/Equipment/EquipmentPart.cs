namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// Zero-based, 0 to 9; EquipmentSubType starts at 1, so the values do not line up.
    /// </summary>
    public enum EquipmentPart : int
    {
        //武器
        weapon = 0,

        //头盔
        helmet = 1,

        //衣服
        clothe = 2,

        //裤子
        pant = 3,

        //腰带
        belt = 4,

        //鞋
        shoe = 5,

        //戒指1
        ring1 = 6,

        //戒指2
        ring2 = 7,

        //项链
        necklace = 8,

        //宝珠
        jade = 9
    }
}
