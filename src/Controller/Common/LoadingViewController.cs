/*
 * Reference-counts a shared loading overlay by name. Each distinct name passed to Show is
 * recorded, and the view is attached to the top-message layer only when it has no parent. close
 * removes one name and detaches the view once no names remain, while clear drops every name at
 * once. Callers that pair each Show with a close of the same name keep the overlay up until the
 * last of them finishes.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Common;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Controller.Common
{
    public class LoadingViewController : ControllerBase<LoadingView>
    {
        /// <summary>
        /// Holds the names of the open requests. Only the keys matter, since every value stored is
        /// true, and the count reaching zero is what hides the view.
        /// </summary>
        private Dictionary<string, bool> opens;
        /// <summary>
        /// 容器
        /// </summary>
        private Transform container;
        /// <summary>
        /// Runs once, when the static mInstance is initialised on first use of the type, so an
        /// object with the top-message layer tag must already exist in the scene by then.
        /// </summary>
        public LoadingViewController()
        {
            opens = new Dictionary<string, bool>(20);
            container = GameObject.FindWithTag(Framework.Config.LayerTagNames.TopMsgLayer).transform;
        }
        /// <summary>
        /// 单例
        /// </summary>
        private static readonly LoadingViewController mInstance = new LoadingViewController();
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="name">Name.</param>
        public void Show(string name = "default")
        {
            // A name that is already open is ignored. Showing the same name twice therefore needs
            // only one close.
            if (opens.ContainsKey(name))
            {
                return;
            }
            opens.Add(name, true);
            // The view is attached only when it is unparented. A second, different name while the
            // overlay is showing just adds to the count.
            if (this.View.CachedTransform.parent == null)
            {
                addViewToLayer();
                return;
            }
        }
        /// <summary>
        /// 加载至层里
        /// </summary>
        private void addViewToLayer()
        {
            this.View.Show();
            // After reparenting, the scale, position and sizeDelta are reset. With a zero
            // sizeDelta the rect's size equals the span between its anchors inside the layer.
            this.View.CachedTransform.SetParent(container.transform);
            this.View.CachedTransform.localScale = Vector3.one;
            this.View.CachedTransform.localPosition = Vector3.zero;
            (this.View.CachedTransform as RectTransform).sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// 将界面从层中剥离
        /// </summary>
        private void removeViewLayer()
        {
            this.View.Hide();
            // Clearing the parent is the state Show checks for, so the next Show after this
            // reattaches the view.
            this.View.CachedTransform.SetParent(null);

        }




        /// <summary>
        ///  关闭指定名称
        /// </summary>
        public void close(string name = "default")
        {
            if (opens.ContainsKey(name))
            {
                opens.Remove(name);
            }
            // This check runs even when the name was unknown, so closing any name while nothing is
            // open hides the view again.
            if (opens.Count == 0)
            {
                removeViewLayer();
            }
        }
        public void clear()
        {
            // Drops every open name regardless of who opened it, so later close calls for those
            // names find nothing.
            opens.Clear();
            removeViewLayer();
        }

        /// <summary>
        /// 创建视图  系列化MVC
        /// </summary>
        /// <returns></returns>
        protected override LoadingView CreateView()
        {
            var createViewRequest = MonoView.Create<global::Galletor.Hunter.View.Common.LoadingView>();
            // Gives the view a back-reference to this controller before it is handed to the base
            // class.
            createViewRequest.View.Controller = this;
            return createViewRequest.View;
        }
        /// <summary>
        /// 实例
        /// </summary>
        public static LoadingViewController Instance
        {
            get { return mInstance; }
        }
    }
}
