/*
 * Keeps the open UI layers as a stack in a list whose last element is the top. UILayer.Create
 * pushes through AddLayer and UILayer.Dispose removes through RemoveLayer, while layers are told
 * when they become covered or uncovered. Home and Clear tear the stack down, Clear spreading the
 * disposal over frames on a coroutine.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.UI;

#endregion

namespace Galletor.Hunter.Framework
{
    [SingletonMono(Hierarchy = "Framework")]
    public class UISystem : MonoBehaviour
    {
        #region Singleton

        public static UISystem Instance
        {
            get { return SingletonMono.GetInstance<UISystem>(); }
        }

        #endregion

        private readonly List<UILayer> mLayers = new List<UILayer>();

        #region Instance Members

        public IEnumerable<UILayer> Layers
        {
            get { return mLayers; }
        }

        public UILayer TopLayer
        {
            get { return mLayers.Count == 0 ? null : mLayers.Last(); }
        }

        /// <summary>
        /// 激活顶层并刷新
        /// </summary>
        public void ActiveTopLayer()
        {
            if (mLayers.Count == 0)
                return;
            var layer = mLayers.Last();
            layer.Show();
            // TopLayer is the layer just shown; it is told it is no longer covered.
            TopLayer.NotifyOverlay(false);
        }

        /// <summary>
        /// 添加层
        /// </summary>
        /// <param name="layer"></param>
        public void AddLayer(UILayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");


            if (mLayers.Contains(layer))
            {
                MLogger.LogWarning("The layer is already in layer hierarchy.");
                return;
            }
            // The current top is told it is covered before the new layer is appended on top of it.
            if (TopLayer != null)
                TopLayer.NotifyOverlay(true);
            mLayers.Add(layer);
        }

        /// <summary>
        /// 层清空
        /// </summary>
        public void Clear()
        {
            // The list is emptied at once, so the RemoveLayer call inside each Dispose finds
            // nothing; the coroutine runs on M6Main.Instance.
            var layers = mLayers.ToArray();
            mLayers.Clear();
            M6Main.Instance.StartCoroutine(clear(layers));
        }

        /// <summary>
        /// 清理layers
        /// </summary>
        /// <param name="layers"></param>
        /// <returns></returns>
        private IEnumerator clear(UILayer[] layers)
        {
            for (int i = 0; i < layers.Length; ++i)
            {
                // All layers are hidden in the first frame, then disposed one per frame without
                // unloading assets, and unused assets are unloaded once at the end.
                layers[i].SetActive(false);
            }

            for (int i = 0; i < layers.Length; ++i)
            {
                layers[i].Dispose(false);
                yield return null;
            }

            yield return null;

            Resources.UnloadUnusedAssets();
        }

        public int GetIndex(UILayer layer)
        {
            return mLayers.IndexOf(layer);
        }

        public UILayer GetLayer(GameObject root)
        {
            // SingleOrDefault throws if two layers share the same root object.
            return mLayers.SingleOrDefault(l => l.Root == root);
        }

        public UILayer GetLayer(int index)
        {
            if (index < 0 || index >= mLayers.Count)
                return null;

            return mLayers[index];
        }

        /// <summary>
        /// 返回首页
        /// </summary>
        public void Home()
        {
            // Each layer is popped before Dispose, so the RemoveLayer inside Dispose finds
            // nothing, and each Dispose also unloads unused assets. The bottom layer stays and is
            // shown again.
            while (mLayers.Count > 1)
            {
                var layer = popLayer();
                layer.Dispose();
            }

            ActiveTopLayer();
        }

        public bool RemoveLayer(UILayer layer)
        {
            if (layer == null)
                return false;
            return mLayers.Remove(layer);
        }

        private UILayer popLayer()
        {
            var result = mLayers.Last();
            mLayers.Remove(result);
            return result;
        }

        public void InactiveAllButLayer(GameObject gameObj)
        {
            foreach (UILayer layer in mLayers)
            {
                if (layer.Root != gameObj)
                {
                    layer.SetActive(false);
                }
            }
        }

        #endregion
    }
}
