/*
 * ResourcePackage wraps one asset bundle file named "{Name}_{Version}.patch" and loads it on first
 * use through Unity's WWW cache, then loads assets from it. Concurrent loads of the same package
 * wait on IsLoading rather than downloading twice. ResourceRegistry parses a JSON index of
 * packages and assets, then finds which package holds a given asset path and type. Re-initializing
 * the registry unloads every package it knew before replacing them. Update downloads the remote
 * bundle, records its status and reports to ResourceSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// 资源包
    /// </summary>
    public class ResourcePackage
    {
        /// <summary>
        /// 资源实体
        /// </summary>
        public UnityEngine.Object ResourceContent { get; set; }
        public AssetBundle ResourceBundle { get; set; }
        public bool IsLoading { get; private set; }
        public string Name { get; set; }
        /// <summary>
        /// Example: Name "item_sword" with Version 3 gives "item_sword_3.patch"; LocalPackageName
        /// does the same with LocalVersion.
        /// </summary>
        public string PackageName { get { return string.Format("{0}_{1}.patch", Name, Version); } }
        public string LocalPackageName { get { return string.Format("{0}_{1}.patch", Name, LocalVersion); } }
        public ResourceStatus Status { get; private set; }
        /// <summary>
        /// Resolved relative to config.PackageRoot with System.Uri rules, so the root must end in
        /// "/" for the file name to be appended rather than replace its last segment.
        /// </summary>
        public Uri Uri { get {  var config = ResourceSystem.Instance.Config; Uri uri = new Uri(config.PackageRoot, PackageName); return uri;} }
        public Uri LocalUri { get { var config = ResourceSystem.Instance.Config; Uri uri = new Uri(config.LocalPackageRoot, LocalPackageName); return uri; } }
        public int Version { get; set; }
        public int LocalVersion { get; set; }

        /// <summary>
        /// 加载资源包
        /// </summary>
        /// <returns></returns>
        public IEnumerator Load(string path, Type type, ResourceLoadType loadType, Action<UnityEngine.Object> callback)
        {
            // Same "Assets/Resources/" prefix that ResourceRegistry uses for its keys.
            string assetName = "Assets/Resources/" + path;
            if (ResourceBundle == null)
            {
                // Another coroutine is already downloading this package: wait for it and reuse its
                // bundle. If that download failed, stop here without calling the callback.
                if (IsLoading)
                {
                    Debug.Log("IsLoading:" + IsLoading +" ; "+path);
                    while (IsLoading)
                    {
                        yield return null;
                    }
                    if (ResourceBundle == null)
                    {                       
                        Debug.LogError("Asset " + path + " in package " + PackageName + " package bundle is null!");
                        yield break;
                    }
                }
                else
                {
                    // Set before the first yield, so callers arriving during the download take the
                    // waiting branch.
                    IsLoading = true;
                    WWW www = null;
                    if (loadType == ResourceLoadType.Load_StreamAsset || loadType == ResourceLoadType.Load_StreamAsset_CDN)
                    {
                        // Stream-asset load types try the local copy first; only the CDN variant
                        // falls back to the remote Uri when that fails. The cache version passed
                        // is always 1, so package versions differ only by the version in the file
                        // name.
                        www = WWW.LoadFromCacheOrDownload(LocalUri.ToString(), 1);
                        yield return www;
                        if (!string.IsNullOrEmpty(www.error) && loadType == ResourceLoadType.Load_StreamAsset_CDN)
                        {
                            www = WWW.LoadFromCacheOrDownload(Uri.ToString(), 1);
                            yield return www;                            
                        }                        
                    }
                    else
                    {                       
                        www = WWW.LoadFromCacheOrDownload(Uri.ToString(), 1);
                        yield return www;
                    }
                    // On failure IsLoading is cleared, so a later Load retries; the callback is
                    // not called.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError("Error: downloading " + PackageName + " failed with \"" + www.error + "\"");
                        IsLoading = false;
                        yield break;
                    }
                    ResourceBundle = www.assetBundle;
                    IsLoading = false;
                }
            }
            // Runs both after a fresh download and when the bundle is already held, so later
            // assets from the same package cost no download.
            ResourceContent = ResourceBundle.Load(assetName, type);
            if (callback != null)
            {
                callback(ResourceContent);
            }
        }

        /// <summary>
        /// 卸载资源包
        /// </summary>
        public void Unload()
        {
            // UnityEngine.Object's bool conversion is false for null or destroyed objects;
            // Unload(true) also destroys objects already loaded from the bundle.
            if(ResourceBundle)
            {
                ResourceBundle.Unload(true);
                ResourceBundle = null;
                ResourceContent = null;
            }
        }
        public IEnumerator Update()
        {
            // Always fetches the remote Uri, whatever the load type.
            var www = WWW.LoadFromCacheOrDownload(Uri.ToString(), 1);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Status = ResourceStatus.UpToDate;
                // ChangeToAssetName returns a path only for prefixes flagged NeedCache; for other
                // packages the bundle is not kept.
                string assetName = ResourceConfigUtil.ChangeToAssetName(PackageName);
                if(!string.IsNullOrEmpty(assetName))
                {
                    ResourceBundle = www.assetBundle;
                    ResourceContent = ResourceBundle.Load(assetName, typeof(UnityEngine.Texture2D));
                }               
            }
            else
            {
                Status = ResourceStatus.Failed;
            }
            // Reported on success and on failure alike; the caller tells them apart through
            // Status.
            ResourceSystem.Instance.updateSuccess(this);
        }
    }

    /// <summary>
    /// 资源索引
    /// </summary>
    public class ResourceRegistry
    {
        /// <summary>
        /// Set to true by parse once parsing starts.
        /// </summary>
        public bool IsInit;
        /// <summary>
        /// Package name to package; mResources maps full asset path ("Assets/Resources/...") to its
        /// per-type entries.
        /// </summary>
        readonly Dictionary<string, ResourcePackage> mPackages;
        readonly Dictionary<string, ResourceEntry> mResources;
        public ResourceRegistry() { IsInit = false; mPackages = new Dictionary<string, ResourcePackage>(); mResources = new Dictionary<string, ResourceEntry>(); }
        public IEnumerable<ResourcePackage> Packages { get { return mPackages.Values; } }

        /// <summary>
        /// Json解析
        /// </summary>
        /// <param name="json"></param>
        public void Initialize(string json)
        {
            // Null or empty text throws before any existing state is cleared.
            if (string.IsNullOrEmpty(json))
            {
                throw new ArgumentException("Invalid json config file.");
            }
            mResources.Clear();
            // Bundles are unloaded before the packages are dropped, so they are not left loaded
            // without an owner.
            foreach (var package in Packages)
            {
                package.Unload();
            }
            mPackages.Clear();
            parse(json);
            string log = string.Format("Resource registry initialized." +
                "{0} asset entries found, {1} packages needed",
                mResources.Count, mPackages.Count);
            Debug.Log(log);
        }

        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool TryGetVersionByPackageName(string name, out int version)
        {
            // -1 when the name is unknown.
            version = -1;
            ResourcePackage package;
            if (!mPackages.TryGetValue(name, out package))
            {
                return false;
            }
            version = package.Version;
            return true;
        }

        /// <summary>
        /// Two lookups: asset path to entry, entry plus type to Resource, then the Resource's
        /// package name to the package. An unknown asset returns false quietly; a missing type or
        /// package is logged as an error.
        /// </summary>
        public bool TryGetPackage(string name, Type type, out ResourcePackage packageEntry)
        {		
            string assetName = "Assets/Resources/" + name;
            packageEntry = null;
            ResourceEntry packedEntry;
            if (!mResources.TryGetValue(assetName, out packedEntry))
            {
                return false;
            }
            Resource entry;
            if (!packedEntry.TryGetResource(type, out entry))
            {
                string message = string.Format("Asset {0} type of {1} name doesn't exist in registry!",
                name, type.Name);
                Debug.LogError(message);
                return false;
            }
            if (!mPackages.TryGetValue(entry.PackageName, out packageEntry))
            {
                string message = string.Format("Asset {0} in package {1} not found!", name, entry.PackageName);
                Debug.LogError(message);
                return false;
            }       
            return true;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="text"></param>
        void parse(string text)
        {
            IsInit = true;
            // Expected shape: {"packages": [[name, version], ...], "assets": [[path, typeName,
            // packageName], ...]}.
            var json = LitJson.JsonMapper.ToObject(text);
            for (int i = 0; i < json["packages"].Count; i++)
            {
                var package = new ResourcePackage
                {
                    Name = json["packages"][i][0].ToString(),
                    Version = (int)json["packages"][i][1]
                };
                // Dictionary.Add throws on a duplicate package name; likewise ResourceEntry.Add
                // throws when one asset lists the same type twice.
                mPackages.Add(package.Name, package);
            }
            for (int i = 0; i < json["assets"].Count; i++)
            {
                var item = json["assets"][i];
                var resource = new Resource { Type = item[1].ToString(), PackageName = item[2].ToString() };
                string asset = item[0].ToString();

                ResourceEntry entry;
                if (!mResources.TryGetValue(asset, out entry))
                {
                    entry = new ResourceEntry();
                    mResources.Add(asset, entry);
                }
                entry.Add(resource.Type, resource);
            }
            json.Clear();
        }

    }
}
