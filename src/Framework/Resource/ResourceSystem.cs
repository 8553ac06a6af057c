/*
 * Runs as a Unity singleton that loads assets and refreshes resource packages. BeginLoad sends
 * paths under the static ACTIVEROOT to remote bundles, cached per path in ActiveCacheDictionary,
 * and every other path to Resources. BeginUpdate needs Initialize to have set Config first. It
 * downloads the registry bundle, reads its "registry" text into mRegistry and checks each package
 * against the saved version text. It then starts update coroutines for packages that are stale;
 * updateSuccess counts finished packages and saves the registry text once Progress reaches 1.
 * ResourceSystemConfig's CdnRoot setter builds the URIs that update uses and also writes the
 * static roots that load reads.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Util;
using Object = UnityEngine.Object;

#endregion

namespace Galletor.Hunter.Framework.Resource
{
    [SingletonMono(Hierarchy = "Framework")]
    public class ResourceSystem : MonoBehaviour
    {
        /// <summary>
        /// Raw registry text from the last successful download; it stays null until then and is
        /// written to the versionName file by updateSuccess.
        /// </summary>
        private string TempVersionConfig = null;

        /// <summary>
        /// 资源信息配置
        /// </summary>
        private ResourceRegistry mRegistry;
        /// <summary>
        /// 本地保存的配置文件，版本自查依据。如果不存在，说明当前是第一次进游戏，使用本优先加载内置资源
        /// </summary>

        private ResourceRegistry localRegistryTemp,localDynamicRegistryTemp;

        /// <summary>
        /// registry文件
        /// </summary>
        private readonly string registryPath = "registry/registry";

        /// <summary>
        /// 本地配置文件名
        /// </summary>
        private readonly string versionName = "LOCAL_ASSETVERSION";

        /// <summary>
        /// Number of registry packages counted as done, either skipped by SourceNeedUpdate or
        /// reported UpToDate through updateSuccess; reset to 0 at the start of each package pass.
        /// </summary>
        private int mCounter;

        #region Source Cahce

        //所有固定读取的文件表
        private Dictionary<string, List<ResourcePackage>> CacheDictionary = new Dictionary<string, List<ResourcePackage>>();

        //动态读取表，配置什么读取什么
        private Dictionary<string, AssetBundle> ActiveCacheDictionary = new Dictionary<string, AssetBundle>();

        //临时读取表，这些数据全部都是从streamAsset里邊读取
        // ReSharper disable once IdentifierTypo
        public List<AssetBundle> NeedUnloadAssetBundles = new List<AssetBundle>();

        #endregion

        /// <summary>
        /// 资源系统配置
        /// </summary>
        public ResourceSystemConfig Config { get; private set; }

        /// <summary>
        /// 资源系统实例
        /// </summary>
        public static ResourceSystem Instance
        {
            get { return SingletonMono.GetInstance<ResourceSystem>(); }
        }

        /// <summary>
        /// 进度
        /// </summary>
        public float Progress
        {
            get
            {
                // Needs mRegistry to have been created by update. For example, 3 counted packages
                // out of 4 gives 0.75; an empty registry gives 0 rather than dividing by zero.
                var cn = mRegistry.Packages.Count();
                if (cn == 0) return 0;
                return ((float)mCounter / (float)cn);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public ResourceStatus Status { get; private set; }

        /// <summary>
        /// 开始加载
        /// </summary>
        public void BeginLoad<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            // The callback may run in the same frame for Resources paths, or only after a download
            // for activity bundles.
            StartCoroutine(load(path, callback));
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        public void BeginUpdate(bool needUpdate)
        {
            // Config must already be set by Initialize, because update reads RegistryUri and
            // UpdateMode from it.
            StartCoroutine(update(needUpdate));
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(ResourceSystemConfig config)
        {
            // Rejects null here so that update and the URI properties can dereference Config
            // without checks.
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            Config = config;
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        private IEnumerator load<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            Type type = typeof(T);
            //从动态映射读取
            if (!string.IsNullOrEmpty(global::Galletor.Hunter.Framework.Config.Config.ACTIVEROOT) && path.StartsWith(global::Galletor.Hunter.Framework.Config.Config.ACTIVEROOT))
            {
                // Turns the download path into the in-bundle asset name by swapping the ACTIVEROOT
                // prefix for "Assets/Resources/" and cutting the last 6 characters. For example,
                // ACTIVEROOT + "x/y" plus a six-character suffix becomes "Assets/Resources/x/y".
                string assetName = path.Replace(global::Galletor.Hunter.Framework.Config.Config.ACTIVEROOT, "Assets/Resources/");
                assetName = assetName.Substring(0, assetName.Length - 6);
                AssetBundle bundle;
                // The cache is keyed by the full download path; a missing entry leaves bundle null
                // and triggers a download.
                ActiveCacheDictionary.TryGetValue(path, out bundle);
                if (bundle == null)
                {
                    // The cache version is fixed at 1, so Unity's download cache treats each URL
                    // as having a single version.
                    WWW www = WWW.LoadFromCacheOrDownload(path, 1);
                    yield return www;
                    if (string.IsNullOrEmpty(www.error))
                    {
                        AssetBundle loadedBundle;
                        // Checks the dictionary again after the yield, because another load of the
                        // same path may have stored a bundle in the meantime; that bundle is
                        // reused instead of being replaced.
                        if (ActiveCacheDictionary.TryGetValue(path, out loadedBundle) && loadedBundle != null)
                            bundle = loadedBundle;
                        else
                        {
                            bundle = www.assetBundle;
                            ActiveCacheDictionary[path] = bundle;
                        }
                    }
                }
                // A failed download, or a bundle that came back null, still calls the callback,
                // but with null.
                if (bundle != null)
                {
                    var result = bundle.Load(assetName, type);
                    if (callback != null)
                        callback(result as T);
                }
                else if (callback != null)
                    callback(null);
            }
            else
            {
                // Paths starting with "Dynamic" end the coroutine right away and never call the
                // callback; all other non-activity paths go to Resources.
                bool isDynamic = false;
                if (!string.IsNullOrEmpty(path))
                {
                    if (path.StartsWith("Dynamic"))
                    {
                        isDynamic = true;
                    }
                }
                if (isDynamic)
                {
                    yield break;
                }
                else
                    loadFromLocal(path, callback);
            }
        }

        /// <summary>
        /// 按类型清除缓存的资产束
        /// </summary>
        /// <param name="type"></param>
        public void clearCacheAssetBundle(ResourceCacheType type)
        {
            switch (type)
            {
                // Unloads every cached package and empties each list before dropping the
                // dictionary. It then clears the activity bundles through the Active_AssetBundle
                // case.
                case ResourceCacheType.ALL:
                    {
                        //清除所有的固定资产
                        foreach (
                            var CacheList in
                                CacheDictionary.Values)
                        {
                            foreach (var package in CacheList)
                            {
                                package.Unload();
                            }
                            CacheList.Clear();
                        }
                        CacheDictionary.Clear();

                        //清除所有的动态资产束
                        clearCacheAssetBundle(ResourceCacheType.Active_AssetBundle);
                        // Unload(true) also destroys objects already loaded from these bundles,
                        // not just the bundle data.
                        foreach (var it in NeedUnloadAssetBundles)
                        {
                            it.Unload(true);
                        }
                        NeedUnloadAssetBundles.Clear();
                        break;
                    }
                case ResourceCacheType.Active_AssetBundle:
                    {
                        foreach (var it in ActiveCacheDictionary.Values)
                        {
                            it.Unload(true);
                        }
                        ActiveCacheDictionary.Clear();

                        break;
                    }
                // Removes only the groups whose head strings ResourceConfigUtil.GetScreenCardHead
                // returns; other groups stay cached.
                case ResourceCacheType.ScreenCard:
                    {
                        foreach (var packageHeadStr in ResourceConfigUtil.GetScreenCardHead())
                        {
                            List<ResourcePackage> CacheList;
                            CacheDictionary.TryGetValue(packageHeadStr, out CacheList);

                            if (CacheList != null)
                            {
                                foreach (var package in CacheList)
                                {
                                    package.Unload();
                                }
                                CacheList.Clear();
                                CacheDictionary.Remove(packageHeadStr);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 加载成功
        /// </summary>
        private void loadSuccess<T>(string path, T asset, ResourcePackage package, Action<T> callback) where T : UnityEngine.Object
        {
            //如果需要cache资源，则缓存加载的资源
            bool needCacheSource = ResourceConfigUtil.NeedCacheSource(package.PackageName,true);

            // A package is grouped under its head string only when NeedCacheSource returns false;
            // an empty head string means it is not grouped at all.
            if (needCacheSource == false)
            {
                string headStr = ResourceConfigUtil.GetAssetHead(package.PackageName);

                if (!headStr.Equals(string.Empty))
                {
                    List<ResourcePackage> CacheList;
                    CacheDictionary.TryGetValue(headStr, out CacheList);
                    if (CacheList == null)
                    {
                        CacheList = new List<ResourcePackage>();
                    }
                    else
                        CacheDictionary.Remove(headStr);
                    CacheList.Add(package);
                    CacheDictionary.Add(headStr, CacheList);
                }

            }

            callback(asset);
        }

        /// <summary>
        /// 更新版本文件
        /// </summary>
        private IEnumerator update(bool needUpdate)
        {
            Status = ResourceStatus.Unchecked;
            // Equivalent to needUpdate || mRegistry == null, so the registry is downloaded on the
            // first run and on every forced update. All caches are released first.
            if (needUpdate || (!needUpdate && mRegistry == null))
            {
                //释放现有的bundle，因为当需要更新的时候，系统的streamingassets文件一定有更新
                this.clearCacheAssetBundle(ResourceCacheType.ALL);

                #region 获取最新Registry文件

                if (mRegistry == null)
                {
                    mRegistry = new ResourceRegistry();
                }

                // Fetches the platform registry bundle from RegistryRoot + RegistryName, built by
                // ResourceSystemConfig.
                WWW www = new WWW(Config.RegistryUri.ToString());
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Status = ResourceStatus.Failed;
                    Debug.Log(string.Format("Loading {0} failed {1}", Config.RegistryUri, www.error));
                }
                else
                {
                    // A response with no error can still fail to yield a bundle, so this is a
                    // second failure path.
                    var registryBundle = www.assetBundle;
                    if (registryBundle == null)
                    {
                        Status = ResourceStatus.Failed;
                        Debug.Log(string.Format("Loading {0} failed {1}", Config.RegistryUri, www.error));
                    }
                    else
                    {
                        //获取其中的registry.txt
                        var registryConfig = registryBundle.Load("registry", typeof(TextAsset)) as TextAsset;
                        if (registryConfig == null)
                        {
                            Debug.LogError("Loading " + Config.RegistryUri + " failed registry.txt doesn't exist");
                            Status = ResourceStatus.Failed;
                        }
                        else
                        {
                            // The text is kept for updateSuccess to save later, and the bundle is
                            // fully unloaded once mRegistry has parsed it.
                            TempVersionConfig = registryConfig.text;
                            mRegistry.Initialize(TempVersionConfig);

                            registryBundle.Unload(true);
                            Debug.Log("资源配置文件初始化完成！");
                        }
                    }
                }

                #endregion

                #region 获取最新本地资源文件

                // Reading both properties forces their lazy loading; the getters never return
                // null, so this message is always logged.
                if (localDynamicRegistry != null && localRegistry != null)
                {
                    Debug.Log("本地版本初始化完成！");
                }

                #endregion
            }
            // Without a forced update, a run that did not fail resets Status to Unchecked so that
            // the package pass still runs.
            if (!needUpdate && Status != ResourceStatus.Failed)
            {
                Status = ResourceStatus.Unchecked;
            }
            // LocalFirstMode sets UpToDate, which skips the package pass, even after a failed
            // registry download.
            if (Config.UpdateMode == UpdateMode.LocalFirstMode) Status = ResourceStatus.UpToDate;
            if (Status == ResourceStatus.Unchecked)
            {
                mCounter = 0;

                // Packages that SourceNeedUpdate rejects are counted at once; the rest start their
                // own Update coroutine.
                foreach (var package in mRegistry.Packages)
                {
                    if (!SourceNeedUpdate(package.Name, needUpdate, package.ResourceContent, package.Version))
                    {
                        mCounter++;
                        continue;
                    }

                    StartCoroutine(package.Update());
                }
            }
        }

        /// <summary>
        /// A package that is not yet UpToDate has its Update coroutine started again, with no retry
        /// limit. Each UpToDate report adds to mCounter.
        /// </summary>
        public void updateSuccess(ResourcePackage package)
        {
            if (package.Status != ResourceStatus.UpToDate)
            {
                StartCoroutine(package.Update());
            }
            else
            {
                mCounter++;
                // When the count reaches the package total (for example, 4 of 4 gives 1.0), the
                // downloaded registry text is saved under versionName. localDynamicRegistry reads
                // that text on later runs.
                if (Progress >= 1f)
                {
                    SFile.file_write_contents(versionName, TempVersionConfig);
                }
            }
        }

        /// <summary>
        /// 判断资源是否需要更新
        /// </summary>
        /// <param name="packagename">包名</param>
        /// <param name="needUpdate">是否需要更新</param>
        /// <param name="ResourceContent">包的已加载内容</param>
        /// <param name="packageVersion">线上包版本</param>
        /// <returns></returns>
        private bool SourceNeedUpdate(string packagename, bool needUpdate, Object ResourceContent, int packageVersion)
        {
            // Without a forced update, the result is true only for packages that NeedCacheSource
            // accepts and whose loaded content is gone. With a forced update, only packages that
            // NeedUpdateSource accepts are considered. A package missing from the saved registry,
            // or with a different version (for example, local 3 and online 4), returns true. A
            // package with an equal version returns true only if it is cacheable and its content
            // is null.
            bool result = false;
            //如果本机没有需要更新，则判断包是否需要加载，以及包是否非动态
            if (!needUpdate)
            {
                //只有静态包而且需要缓存的包才需要添加更新
                if (ResourceConfigUtil.NeedCacheSource(packagename, true))
                {
                    //如果电光引用已被删除，则需要重新读取
                    if(ResourceContent == null)
                    {
                        result = true;
                    }
                }
            }
            else
            {
                //只有动态包而且需要更新的包才需要添加更新动态包和静态ting
                if (ResourceConfigUtil.NeedUpdateSource(packagename, true))
                {
                    int localVersion = -1;
                    if (localDynamicRegistry.TryGetVersionByPackageName(packagename, out localVersion))
                    {
                        //如果本地需要的包和线上最新的版本一致的时候
                        if (localVersion == packageVersion)
                        {
                            //如果电光引用已被删除，则需要重新读取
                            if (ResourceConfigUtil.NeedCacheSource(packagename, true) && ResourceContent == null)
                            {
                                result = true;
                            }
                            else result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        //只有非静态包而且需要更新的包才需要添加
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lazily parses the registry text asset shipped under Resources at registryPath as UTF-8;
        /// if that asset is absent, an empty registry is kept.
        /// </summary>
        private ResourceRegistry localRegistry
        {
            get
            {
                if (localRegistryTemp == null)
                {
                    localRegistryTemp = new ResourceRegistry();
                    TextAsset registryAsset = Resources.Load(registryPath) as TextAsset;
                    if (registryAsset != null)
                    {
                        localRegistryTemp.Initialize(Encoding.UTF8.GetString(registryAsset.bytes, 0, registryAsset.bytes.Length));
                    }
                }

                return localRegistryTemp;


            }
        }

        /// <summary>
        /// Lazily parses the version text that updateSuccess saved; a missing or empty file leaves
        /// an empty registry, so every updatable package looks new to SourceNeedUpdate.
        /// </summary>
        private ResourceRegistry localDynamicRegistry
        {
            get
            {
                if (localDynamicRegistryTemp == null)
                {
                    localDynamicRegistryTemp = new ResourceRegistry();
                    if (SFile.check_file_exsit(versionName.ToUpper()))
                    { 
                    string localRegistryBuffer = SFile.file_get_contents(versionName.ToUpper(), string.Empty);
                        if (!localRegistryBuffer.Equals(string.Empty))
                        {
                            localDynamicRegistryTemp.Initialize(localRegistryBuffer);
                        }
                    }
                }
                return localDynamicRegistryTemp;
            }
        }

        /// <summary>
        /// 从本地图集和Reseourc里加载
        /// </summary>
        private bool loadFromLocal<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            // Unity's bool conversion treats both null and destroyed objects as false. When the
            // asset is not found, the callback is not called, and load ignores the returned flag.
            bool result = false;

            T asset = null;
            asset = Resources.Load<T>(path);

            if (asset)
            {
                result = true;
                if (callback != null)
                    callback(asset);
            }
            return result;
        }

    }

    /// <summary>
    /// Holds the URIs used by ResourceSystem; most of them are filled in by the CdnRoot setter.
    /// </summary>
    public class ResourceSystemConfig
    {
        public const string PatchFileExtension = ".patch";
        public Uri PackageRoot { get; set; }

        public Uri LocalPackageRoot { get; set; }

        public static string RegistryName
        {
            // Joins "registry_", the platform id and ".patch" into one file name.
            get { return string.Format("registry_{0}{1}", UpgradeConfig.PlatFormId, PatchFileExtension); }
        }

        public Uri RegistryRoot { get; set; }

        public Uri RegistryUri
        {
            // Uri resolution puts RegistryName after the last "/" of RegistryRoot, so the root
            // must end with "/" (the CdnRoot setter ensures this).
            get { return new Uri(RegistryRoot, RegistryName); }
        }

        /// <summary>
        /// 更新模式
        /// </summary>
        public UpdateMode UpdateMode { get; set; }

        public string CdnRoot
        {
            set
            {
                // Folder segment shared by the CDN and the local roots: "u3d_" + platform id + "/"
                // + language + "/".
                string pathtemp = "u3d_" + UpgradeConfig.PlatFormId + "/" + UpgradeConfig.Lan + "/";
                // The value is concatenated directly, so it must end with "/" to keep the segments
                // apart.
                string url = value + pathtemp;
                PackageRoot = new Uri(url);
                // The registry root comes from HTTPROOT, not from the value passed in.
                RegistryRoot = new Uri(Config.Config.HTTPROOT + "public/u3d_registry/" + UpgradeConfig.Lan + "/");
                LocalPackageRoot = new Uri(DynamicLocalPath + pathtemp);
                Config.Config.CDNROOT = value;
                // Setting this static ACTIVEROOT also changes which paths ResourceSystem.load
                // sends to the activity bundle branch.
                Config.Config.ACTIVEROOT = value + "u3d_activity/" + UpgradeConfig.PlatFormId + "/";
            }
        }
        private string DynamicLocalPath
        {
            get
            {
                // Local packages resolve under the StreamingAssets folder, which is why a trailing
                // "/" is added before the shared segment.
                return Application.streamingAssetsPath + "/";
            }
        }
    }

}
