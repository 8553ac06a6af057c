/*
 * Wraps one UI GameObject as a layer in UISystem's stack. Create instantiates a Resources prefab
 * or takes an existing object, parents it under the object tagged SceneLayer, resets its transform
 * and registers it with UISystem, which tells the previous top layer it is now covered. Dispose
 * removes the layer from UISystem and destroys the object. NotifyOverlay passes overlay changes to
 * scripts on the object and to Overlayed subscribers.
 */
#region Using Directives

using System;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Config;

#endregion

namespace Galletor.Hunter.Framework.UI
{
    public class UILayer
    {
        #region Constructors

        protected UILayer()
        {
        }

        protected UILayer(GameObject root)
        {
            Root = root;
        }

        #endregion

        private bool IsDispose;

        /// <summary>
        /// 装载后调用
        /// </summary>
        public event Action<bool> Overlayed;

        /// <summary>
        /// 将要释放时调用
        /// </summary>
        public event EventHandler Disposing;

        public bool IsAlive
        {
            get { return Root != null; }
        }

        public GameObject Root { get; private set; }

        /// <summary>
        /// 卸载未使用资源
        /// </summary>
        /// <param name="unloadUnusedAssets">表示是否尝试卸载未使用的资产</param>
        public void Dispose(bool unloadUnusedAssets = true)
        {
            // Dispose runs once; later calls return at once. Disposing handlers run before the
            // object is destroyed, so Root is still valid inside them.
            if (IsDispose)
            {
                return;
            }
            IsDispose = true;
            if (Disposing != null)
                Disposing(this, EventArgs.Empty);
            UISystem.Instance.RemoveLayer(this);
            if (Root != null)
            {
                GameObject.DestroyImmediate(Root);
                Root = null;

                //如果执行储存，将会强制执行 resource unload
                if (unloadUnusedAssets)
                {
                    // Unused assets are unloaded only when this call destroyed a live Root.
                    Resources.UnloadUnusedAssets();
                }
            }
        }

        #region Instance Members

        public static UILayer Create(string path)
        {
            GameObject origin = Resources.Load<GameObject>(path);
            if (origin == null)
            {
                MLogger.LogError("Can't load layer prefab at -> " + path);
                return null;
            }

            var instance = UnityEngine.Object.Instantiate(origin) as GameObject;
            var result = UILayer.Create(instance);

            return result;
        }

        public static UILayer Create(GameObject obj)
        {
            // FindWithTag returns null when no object has the tag, and the SetParent line below
            // then throws, so a SceneLayer-tagged object must exist.
            var parentObj = GameObject.FindWithTag(LayerTagNames.SceneLayer);
            var rectTransform = obj.transform as RectTransform;

            obj.transform.SetParent(parentObj.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            if (rectTransform != null)
                rectTransform.sizeDelta = Vector2.zero;
            // Instantiate appends (Clone) to the name; LoginPanel(Clone) becomes LoginPanel,
            // matching the prefab.
            if (obj.name.EndsWith("(Clone)"))
                obj.name = obj.name.Substring(0, obj.name.Length - "(Clone)".Length);

            var result = new UILayer(obj);
            UISystem.Instance.AddLayer(result);
            return result;
        }

        public T GetComponent<T>() where T : Component
        {
            if (Root == null)
                return default(T);

            return Root.GetComponent<T>();
        }

        #endregion

        public void NotifyOverlay(bool isOverlayed)
        {
            if (Root == null)
                return;

            // BroadcastMessage calls OnOverlay on every script of Root and its children that
            // defines it; DontRequireReceiver avoids an error when none do.
            Root.BroadcastMessage("OnOverlay", isOverlayed, SendMessageOptions.DontRequireReceiver);
            if (Overlayed != null)
                Overlayed(isOverlayed);
        }

        public void Hide()
        {
            SetActive(false);
        }

        public void SetActive(bool isActive)
        {
            if (Root != null)
                Root.SetActive(isActive);
        }

        public void Show()
        {
            SetActive(true);
        }
    }
}
