/*
 * Base for full-screen views managed by UISystem. When a view is shown, the other layers are
 * deactivated on the next frame, and the combat UI is hidden unless isHideCombat is false. Close
 * locks input, removes and disposes the view's layer, then unlocks input 0.3 seconds later.
 * Disposal raises Closed so that a listener learns the view is gone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Controller.CombatUI;

namespace Galletor.Hunter.View
{
    // 和具体UI Controller相关的MonoBehaviour,通过注册自身的Closed事件传递UI关闭信息
    public class SceneBase : MonoView
    {
        /// <summary>
        /// Set this to false to keep the combat UI visible while the view is shown.
        /// </summary>
        public bool isHideCombat = true;

        public event EventHandler Closed;
        private bool mDisposeImmediateOnClose = true;

        protected bool DisposeImmediateOnClose
        {
            get { return mDisposeImmediateOnClose; }
            set { mDisposeImmediateOnClose = value; }
        }

        public virtual void Close()
        {
            // The coroutine runs on M6Main rather than on this object, so it can still finish and
            // unlock input after this view is disposed.
            M6Main.Instance.LockInput();
            M6Main.Instance.StartCoroutine(close());
        }
        public void Home()
        {
            UISystem.Instance.Home();
        }

        /// <summary>
        /// 获取子物体的组件，注意性能开销
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <param name="path">子物体路径</param>
        /// <returns></returns>
        protected T GetComponentInChild<T>(string path) where T : Component
        {
            Transform t = CachedTransform.Find(path);
            // Returns null with a warning both when the path matches no child and when the child
            // lacks T, so callers must check for null.
            if (t == null)
            {
                Debug.LogWarning("Can't find child " + path);
                return null;
            }

            T component = t.GetComponent<T>();
            if (component == null)
            {
                Debug.LogWarning("Can't find component " + typeof(T).Name + " in child " + path);
                return null;
            }

            return component;
        }

        protected override void OnDispose()
        {
            // Closed is raised before base.OnDispose runs.
            if (Closed != null) Closed(this, EventArgs.Empty);
            base.OnDispose();
        }

        protected override void OnShow()
        {
            M6Main.Instance.ExecuteAtNextFrame(() =>
            {
                // The work is deferred by one frame, and this check skips it if the view was
                // disposed, or started disposing, in the meantime.
                if (IsDisposed || IsDisposing)
                    return;
                
                UISystem.Instance.InactiveAllButLayer(gameObject);

                if (isHideCombat)
                {
                    CombatUIController.Instance.hideCombat();
                }
            });
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        IEnumerator close()
        {
            UILayer layer = UISystem.Instance.GetLayer(CachedGameObject);
            // The layer is removed from UISystem before it is disposed. The wait below keeps input
            // locked for 0.3 seconds after that.
            UISystem.Instance.RemoveLayer(layer);
            layer.Dispose();

            yield return new WaitForSeconds(0.3f);
            M6Main.Instance.UnlockInput();
        }
    }
}
