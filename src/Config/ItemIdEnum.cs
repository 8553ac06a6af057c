namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 代码里直接用到的物品id（与配置表 item 的 sid 对应）
    /// </summary>
    public static class ItemIdEnum
    {
        //首充礼包
        public const int FirstPackage = 10901;
        //强化石
        public const int StrengGem = 30001;
        //神格升级道具
        public const int GodHeadLvUP = 30101;
        //神格解锁道具
        public const int GodHeadUnlock = 30102;
        //祭神道具
        public const int SacrificeItem = 30201;
        //天命宝箱币
        public const int DestinyChest = 30301;
        //仙盟令牌
        public const int SocietyToken1 = 39001;
        /// <summary>
        /// Society tokens use consecutive ids 39001..39004; these must match the item table's sid.
        /// </summary>
        public const int SocietyToken2 = 39002;
        public const int SocietyToken3 = 39003;
        public const int SocietyToken4 = 39004;
    }
}
