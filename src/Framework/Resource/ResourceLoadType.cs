namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// Load_NULL = 0 is the default. Each _CDN member sits next to its local-only form: 1 with 2, 4
    /// with 5; Load_CDN alone is 3.
    /// </summary>
    public enum ResourceLoadType
    {
        /// <summary>
        /// 空
        /// </summary>
        Load_NULL = 0,

        /// <summary>
        /// 本地温迪
        /// </summary>
        Load_StreamAsset = 1,
        /// <summary>
        /// 本地温迪没在去CDN
        /// </summary>
        Load_StreamAsset_CDN = 2,

        /// <summary>
        /// 本地没有去CDN
        /// </summary>
        Load_CDN = 3,

        /// <summary>
        /// 加载本地
        /// </summary>
        Load_Resource = 4,
        /// <summary>
        /// 加载本地没在去CDN
        /// </summary>
        Load_Resource_CDN = 5
    }
}
