namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// 界面资源缓存枚举
    /// </summary>
    public enum ResourceCacheType
    {
        /// <summary>
        /// ALL is 0, the default value of this enum.
        /// </summary>
        ALL = 0,
        /// <summary>
        /// 开始界面缓存
        /// </summary>
        ScreenCard = 1,
        /// <summary>
        /// 已加载assetBundle的缓存
        /// </summary>
        Active_AssetBundle = 2
    }
}
