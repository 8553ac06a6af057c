/*
 * Loads a UI prefab from a bundle in streaming assets and hands it to every callback registered
 * for the same path. Create keeps one task per path in a static list and adds callbacks to it.
 * Start then opens the bundle synchronously on first use, keeps the loaded object for later runs,
 * calls and clears the pending callbacks, and allows a new Start. Opened bundles go into
 * ResourceSystem.NeedUnloadAssetBundles, which unloads them when all caches are cleared.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Manager;

#endregion

namespace Galletor.Hunter.Framework.Resource.Tasks
{
    /// <summary>
    /// 为了简化，只支持通过本地streaming或者持久化为2两种读取方式，现在先只支持streaming的方式
    /// </summary>
    public class LoadUITask
    {
        /// <summary>
        /// Reused on later Starts until the object is destroyed, for example by unloading its
        /// bundle with true; it then compares equal to null and is loaded again.
        /// </summary>
        private UnityEngine.Object mCachedAsset;
        private bool mIsStarted;
        private readonly List<Action<UnityEngine.Object>> mCallbacks = new List<Action<UnityEngine.Object>>();

        #region Constructors

        private LoadUITask(string path, Action<UnityEngine.Object> callback)
        {
            Path = path;
            mCallbacks.Add(callback);
        }

        #endregion

        private static readonly List<LoadUITask> mTasks = new List<LoadUITask>();

        public string Path { get; private set; }

        public static LoadUITask Create(string path, Action<UnityEngine.Object> callback)
        {
            if (path == null) throw new ArgumentNullException("path");

            if (callback == null) throw new ArgumentNullException("callback");

            // Tasks are never removed from mTasks, so a path requested again later gets the same
            // task and its cached asset.
            foreach (var task in mTasks)
            {
                if (task.Path != path)
                    continue;

                task.mCallbacks.Add(callback);
                return task;
            }

            var result = new LoadUITask(path, callback);
            mTasks.Add(result);
            return result;
        }

        /// <summary>
        /// 开始加载所有回调方法
        /// </summary>
        /// <param name="host"></param>
        public void Start(MonoBehaviour host)
        {
            if (mIsStarted)
                return;

            mIsStarted = true;
            //不再使用协成加载
            loadSync();
        }

        private IEnumerator load()
        {
            if (mCachedAsset == null)
            {
                var url = BaseResourceManager.GetStreamingAssetPath(false, false, true, Path);

                var www = new WWW(url);
                yield return www;

                if (www.error != null)
                {
                    MLogger.LogError(string.Format("LoadUI failed:url={0} error={1}", url, www.error));
                    yield break;
                }

                ResourceSystem.Instance.NeedUnloadAssetBundles.Add(www.assetBundle);
                var mainPath = Path.Split(new[] { '/' }).Last();
                var request = www.assetBundle.LoadAsync(mainPath, typeof(GameObject));
                yield return request;

                mCachedAsset = request.asset;
            }

            foreach (var callback in mCallbacks)
            {
                try
                {
                    callback(mCachedAsset);
                }
                catch (Exception ex)
                {
                    MLogger.LogError("LoadUITask callback failed -> " + ex);
                }
            }

            mCallbacks.Clear();
            mIsStarted = false;
        }

        private void loadSync()
        {
            if (mCachedAsset == null)
            {
                // The first seven characters of the streaming URL are dropped so CreateFromFile
                // gets a file system path. mainPath is the last path segment, so
                // ui/login/LoginPanel gives LoginPanel.
                var url = BaseResourceManager.GetStreamingAssetPath(false, false, true, Path).Substring(7);
                var mainPath = Path.Split(new[] { '/' }).Last();
                var bundle = AssetBundle.CreateFromFile(url);
                if (bundle != null)
                {
                    ResourceSystem.Instance.NeedUnloadAssetBundles.Add(bundle);

                    mCachedAsset = bundle.Load(mainPath);
                }
                else
                {
                    MLogger.LogError(string.Format("LoadUI failed:url={0}", url));
                }
            }
            // Callbacks run even when loading failed, receiving null; each runs in its own try, so
            // one that throws does not stop the rest.
            foreach (var callback in mCallbacks)
            {
                try
                {
                    callback(mCachedAsset);
                }
                catch (Exception ex)
                {
                    MLogger.LogError("LoadUITask callback failed -> " + ex);
                }
            }

            // Clearing the callbacks and resetting mIsStarted lets a later Create and Start
            // deliver the cached asset again.
            mCallbacks.Clear();
            mIsStarted = false;
        }
    }
}
