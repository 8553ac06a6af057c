/*
 * Base for dialogs. Closing and disposal both go through DialogSystem.Close, which removes the
 * dialog's mask and stack entry. Showing runs ShowEffect, which by default sets full scale and
 * marks the effect done at once.
 */
using UnityEngine;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 弹框基类
    /// </summary>
    public class DialogBase : MonoView
    {
        /// <summary>
        /// 点击遮罩是否关闭
        /// </summary>
        public bool isClickMaskClose;

        /// <summary>
        /// 弹出效果是否已完成
        /// </summary>
        public bool hasShowComplete;

        /// <summary>
        /// 关闭弹框
        /// </summary>
        public virtual void close()
        {
            DialogSystem.Instance.Close(this);
        }

        protected override void OnShow()
        {
            base.OnShow();
            ShowEffect();
        }

        /// <summary>
        /// 弹出效果
        /// </summary>
        protected virtual void ShowEffect()
        {
            CachedTransform.localScale = Vector3.one;
            // A subclass with an animated effect can override this and set hasShowComplete when
            // the animation finishes.
            hasShowComplete = true;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // A dialog that is disposed directly still loses its mask and stack entry this way.
            DialogSystem.Instance.Close(this);
        }
    }
}
