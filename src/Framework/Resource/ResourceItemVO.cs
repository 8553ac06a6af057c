/*
 * Holds one prefix's resource folder and its update and cache flags. The folder is fixed at
 * construction, under "Dynamic/I18N/{language}/" when localized and "Dynamic/" otherwise, and it
 * always ends with "/".
 */
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Framework.Resource
{
    class ResourceItemVO
    {
        public string path;
        public bool NeedUpdate;
        public bool NeedCache;

        /// <summary>
        /// 关于一些类型的参数，
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="internation"></param>
        /// <param name="update"></param>
        /// <param name="cache"></param>
        public ResourceItemVO(string sourcePath, bool internation = false,bool update=false,bool cache=false)
        {
            string rootpath = null;
            if (internation)
            {
				// UpgradeConfig.Lan is read once, here. Because ResourceConfigUtil builds its
				// table in a static initializer, the language is captured on first use of that
				// class and is not refreshed.
				rootpath = "Dynamic/I18N/" + UpgradeConfig.Lan + "/";
            }
            else
            {
				rootpath = "Dynamic/";
            }
            this.path = rootpath+sourcePath+"/";
            this.NeedUpdate = update;
            this.NeedCache = cache;            
        }
    }
}
