namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 物品品质（ItemVO.quality）
    /// </summary>
    public static class ItemQuality
    {
        //绿色
        public const int Normal = 1;
        //蓝色
        public const int Good = 2;
        //紫色
        public const int Rare = 3;
        //金色
        public const int Legend = 4;
    }
}
