/*
 * Builds resource paths by passing all three arguments unchanged to BaseResourceManager.GetPath,
 * so both give identical results.
 */
using Galletor.Hunter.Framework.Manager;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// 资源路径
    /// </summary>
    public static class ResourceManager
    {
        /// <summary>
        /// 资源路径：动态资源加 Dynamic/，本地化资源加 I18N/语言/
        /// </summary>
        public static string GetPath(bool isDynamic, bool isLocalized, string relativePath)
        {
            return BaseResourceManager.GetPath(isDynamic, isLocalized, relativePath);
        }
    }
}
