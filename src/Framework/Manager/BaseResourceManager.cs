/*
 * Builds relative and streaming-asset paths from flags, and loads UI prefabs from Resources
 * synchronously. A path is assembled from an optional "u3d_" platform segment, then "Dynamic/",
 * then "I18N/<lang>/", followed by the relative path, with platform and language read from
 * UpgradeConfig.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Common;


namespace Galletor.Hunter.Framework.Manager
{
    [SingletonMonoAttribute]
    internal class BaseResourceManager : MonoBehaviour
    {
        public BaseResourceManager()
        {

        }

        public static BaseResourceManager Instance
        {
            get { return SingletonMono.GetInstance<BaseResourceManager>(); }
        }

        public static string FormatDynamicPath(bool isLocalized, string formatter, params object[] args)
        {
            // Formatter "ui/{0}" with argument 3 and isLocalized false gives "Dynamic/ui/3".
            string path = string.Format(formatter, args);
            return GetPath(isDynamic: true, isLocalized: isLocalized, relativePath: path);
        }

        public static string GetPath(bool isDynamic, bool isLocalized, string relativePath)
        {
            // Null segments vanish in string concatenation, so (true, false, "a") gives
            // "Dynamic/a".
            string path = (isDynamic ? "Dynamic/" : null)
                        + (isLocalized ? string.Format("I18N/{0}/", UpgradeConfig.Lan) : null)
                        + relativePath;
            return path;
        }

        public static string GetPath(bool isDynamic, bool isLocalized, bool isPlatform, string relativePath)
        {
            string path =   (isPlatform ? ("u3d_" + UpgradeConfig.PlatFormId + "/") : null)
                        +   (isDynamic ? "Dynamic/" : null)
                        +   (isLocalized ? string.Format("I18N/{0}/", UpgradeConfig.Lan) : null)
                        +   relativePath;
            return path;
        }
        
		public static string GetStreamingAssetPath(bool isDynamic, bool isLocalized, bool isPlatform, string relativePath)
        {
			string prefix = "jar://";
            // ".patch" is added only when missing, so "x" and "x.patch" both end in a single
            // ".patch".
            if (!relativePath.EndsWith(".patch"))
            {
                relativePath += ".patch";
            }
			string path =  prefix + Application.streamingAssetsPath + "/" + GetPath(isDynamic: isDynamic, isLocalized: isLocalized, isPlatform: isPlatform, relativePath: relativePath);
			return path;
        }

        public void LoadUI(string path, Action<GameObject> callback)
        {
            // Loads and instantiates synchronously, and the callback runs before this method
            // returns. A path that loads nothing leaves result null, and Instantiate then throws.
            var result = Resources.Load(path);
            var ui = (GameObject)Instantiate(result);
            callback.Invoke(ui);
        }
    }
}
