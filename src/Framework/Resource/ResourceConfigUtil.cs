/*
 * Maps package-name prefixes to resource folders with update and cache flags, and answers
 * questions by matching the start of a name against that table. Patch file names are matched
 * against the prefix keys; asset paths, with IsPatchName false, are matched against the folder
 * paths. Each lookup stops at the first match, and no key in the table is a prefix of another. It
 * also lists the texture folders first looked up in a bag, and the prefixes for card screen
 * images.
 */
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Resource
{
    public class ResourceConfigUtil
    {
        /// <summary>
        /// 包名前缀 -> 资源路径配置
        /// </summary>        
        static readonly Dictionary<string, ResourceItemVO> mReplacements = new Dictionary<string, ResourceItemVO>(){
            {"cfg_",new ResourceItemVO("Configs",true) },           
            {"achv_",new ResourceItemVO("Textures/achievement")},           
            {"alliance_",new ResourceItemVO("Textures/alliance")},           
            {"carbon_",new ResourceItemVO("Textures/carbon",true)},           
            {"gem_",new ResourceItemVO("Textures/gems")},           
            {"item_",new ResourceItemVO("Textures/item")},           
            {"map_",new ResourceItemVO("Textures/maps")},           
            {"rune_",new ResourceItemVO("Textures/rune")},           
            {"shop",new ResourceItemVO("Textures/shop",true)},

            {"new_card_head_",new ResourceItemVO("Textures/card_head",false,true,true)},
            {"accord_max_",new ResourceItemVO("Textures/card/accord/max")},
            {"accord_screen_",new ResourceItemVO("Textures/card/accord/screen")},
            {"common_max_",new ResourceItemVO("Textures/card/common/max")},
            {"common_screen_",new ResourceItemVO("Textures/card/common/screen")},
            {"accord_storyhead_",new ResourceItemVO("Textures/storyhead/accord")},
            {"common_storyhead_",new ResourceItemVO("Textures/storyhead/common")},

            {"ifreesdk_",new ResourceItemVO("Textures/wp")}           
         };

        //第一次需要从manager 中get 的texuture文件
        static readonly string[] InBagTexture = { "achievement", "alliance", "card_head", "gems", 
                                                       "item","maps", "rune" };

        #region 关于是否需要热更新
        /// <summary>
        /// 是否需要热更新
        /// </summary>
        /// <param name="packagename"></param>
        /// <returns></returns>
        public static bool NeedUpdateSource(string packagename, bool IsPatchName = true)
        {
            // False for null or empty input or no match. With this table it is true only for names
            // starting with "new_card_head_", or for paths under "Dynamic/Textures/card_head/"
            // when IsPatchName is false.
            bool haveupdate = false;
            if (!string.IsNullOrEmpty(packagename))
            {
                #region IsPatchName==Ture为了获取patch File准备；False为了获取assetconfig中的文件
                if (IsPatchName == true)
                {
                    foreach (string item in mReplacements.Keys)
                    {
                        if (packagename.StartsWith(item))
                        {
                            ResourceItemVO vo; mReplacements.TryGetValue(item, out vo);
                            haveupdate = vo.NeedUpdate; break;
                        }
                    }
                }
                else
                {
                    foreach (ResourceItemVO vo in mReplacements.Values)
                    {
                        if (packagename.StartsWith(vo.path))
                        {
                            haveupdate = vo.NeedUpdate;
                            break;
                        }
                    }
                }
                #endregion
            }
            return haveupdate;
        }
        #endregion
        #region 关于是否需要缓存
        /// <summary>
        /// 是否需要放到缓存中
        /// </summary>
        /// <param name="packagename"></param>
        /// <returns></returns>
        public static bool NeedCacheSource(string packagename, bool IsPatchName = true)
        {
            // Same matching as NeedUpdateSource, but returns the NeedCache flag.
            bool haveCache = false;
            if (!string.IsNullOrEmpty(packagename))
            {
                #region IsPatchName==Ture为了获取patch File准备；False为了获取assetconfig中的文件
                if (IsPatchName == true)
                {
                    foreach (string item in mReplacements.Keys)
                    {
                        if (packagename.StartsWith(item))
                        {
                            ResourceItemVO vo; mReplacements.TryGetValue(item, out vo);
                            haveCache = vo.NeedCache; break;
                        }
                    }
                }
                else
                {
                    foreach (ResourceItemVO vo in mReplacements.Values)
                    {
                        if (packagename.StartsWith(vo.path))
                        {
                            haveCache = vo.NeedCache;
                            break;
                        }
                    }
                }
                #endregion
            }
            return haveCache;
        }
        #endregion

        public static string GetAssetHead(string packagename)
        {
            // Returns the matching prefix key, e.g. "item_sword_3.patch" gives "item_", or an
            // empty string when nothing matches.
            string head = string.Empty;
            if (!string.IsNullOrEmpty(packagename))
            {               
                foreach (string item in mReplacements.Keys)
                {
                    if (packagename.StartsWith(item))
                    {
                        head = item;
                        break;
                    }
                }               
            }
            return head;
        }

        #region 将包名转化为 assetbundle 中对应的资源地址
        public static string ChangeToAssetName(string packageName)
        {
            string assetName = string.Empty;
            if (!string.IsNullOrEmpty(packageName))
            {
                foreach (string item in mReplacements.Keys)
                {
                    if (packageName.StartsWith(item))
                    {
                        ResourceItemVO vo; mReplacements.TryGetValue(item, out vo);
                        // Only NeedCache prefixes map to an asset path; other matches return an
                        // empty string.
                        if (vo.NeedCache == true)
                        {
                            int headindex = item.Length;
                            int lastindex = packageName.LastIndexOf("_");
                            // Removes the prefix and the last "_" suffix. Example:
                            // "new_card_head_hero01_5.patch" has headindex 14 and lastindex 20,
                            // which gives "Assets/Resources/Dynamic/Textures/card_head/hero01". A
                            // name with no '_' after the prefix gives a negative length, and
                            // Substring throws.
                            assetName = "Assets/Resources/" + vo.path + packageName.Substring(headindex, lastindex - headindex);
                        }
                        break;
                    }
                }
            }
            return assetName;
        }
        #endregion
        #region 判断是否是卡牌大屏
        public static bool IsScreenCard(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // Matches only the non-localized screen folders; null or empty gives false.
                if (path.StartsWith("Dynamic/Textures/card/common/screen/") || path.StartsWith("Dynamic/Textures/card/accord/screen/"))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 关于第一次需要从Manager中获取的资源
        public static bool FirstGetFromBag(string sourcePath)
        {
            bool haveBag = false;
            // True when sourcePath starts with "Dynamic/Textures/{folder}/" for any listed folder;
            // a null sourcePath throws.
            foreach (string item in InBagTexture)
            {
                string path = "Dynamic/Textures/" + item + "/";
                if (sourcePath.StartsWith(path))
                {
                    haveBag = true; break;
                }
            }
            return haveBag;
        }

        /// <summary>
        /// 获取第一次需要去Bag的texture的key
        /// </summary>
        /// <param name="UseIFreeSDK">去掉IFreeSDK的read group</param>
        /// <returns></returns>
        public static string[] GetFirstBagKey(bool UseIFreeSDK)
        {
            string[] keyNames = null;
            string[] bagPath = null;
            // True lists only InBagTexture; false puts "wp" first, so its key "ifreesdk_" leads
            // the result.
            if (UseIFreeSDK == true)
            {
                keyNames = new string[InBagTexture.Length];
                bagPath = new string[InBagTexture.Length];
                InBagTexture.CopyTo(bagPath, 0);
            }
            else
            {
                keyNames = new string[InBagTexture.Length + 1];
                bagPath = new string[InBagTexture.Length + 1];
				bagPath.SetValue("wp", 0);
                InBagTexture.CopyTo(bagPath, 1);
            }
            int index = 0;

            foreach(string item in bagPath)
            {
                string path = "Dynamic/Textures/" + item + "/";
                foreach(string key in mReplacements.Keys)
                {
                    ResourceItemVO vo; mReplacements.TryGetValue(key, out vo);
                    // Finds the key whose folder equals this path, e.g. "card_head" gives
                    // "new_card_head_" and "gems" gives "gem_". index moves only on a match, so an
                    // unmatched folder would leave a null at the end, not a gap.
                    if (vo.path.Equals(path))
                    {
                        keyNames.SetValue(key, index);
                        index++;
                        break;
                    }
                }
            }
            return keyNames;
        }
        #endregion

        #region 获取卡牌大屏的key
        public static string[] GetScreenCardHead()
        {
            // A new array on each call, holding the keys whose folders IsScreenCard recognizes.
            return new string[]{"accord_screen_","common_screen_"};
        }
        #endregion

    }
}
