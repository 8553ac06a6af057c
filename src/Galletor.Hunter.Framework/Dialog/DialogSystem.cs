using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 弹框系统：弹框放在弹框层（DialogLayer），后开的在上；每个弹框下有一层遮罩（Mask），
    /// 弹框的 isClickMaskClose 为真时点遮罩即关闭。各 Show... 方法见 DialogSystem.*.cs
    /// </summary>
    public partial class DialogSystem
    {
        private static readonly DialogSystem mInstance = new DialogSystem();

        private readonly List<DialogBase> mDialogs = new List<DialogBase>();
        private readonly Dictionary<DialogBase, GameObject> mMasks = new Dictionary<DialogBase, GameObject>();

        public static DialogSystem Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 当前（最上层）弹框
        /// </summary>
        public DialogBase CurDialog
        {
            get
            {
                mDialogs.RemoveAll(dialog => dialog == null || dialog.IsDisposed);
                return mDialogs.Count == 0 ? null : mDialogs[mDialogs.Count - 1];
            }
        }

        /// <summary>
        /// 显示一个已创建的弹框
        /// </summary>
        public void Show(DialogBase dialog)
        {
            if (dialog == null)
            {
                return;
            }

            GameObject layer = GameObject.FindWithTag(LayerTagNames.DialogLayer);
            if (layer != null && !mMasks.ContainsKey(dialog))
            {
                GameObject mask = new GameObject("Mask");
                mask.transform.SetParent(layer.transform);
                mask.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
                mask.AddComponent<Button>().onClick.AddListener(() =>
                {
                    if (dialog.isClickMaskClose)
                    {
                        dialog.close();
                    }
                });
                mMasks[dialog] = mask;
            }
            if (layer != null)
            {
                dialog.name = dialog.name.Replace("(Clone)", string.Empty);
                dialog.CachedTransform.SetParent(layer.transform);
                dialog.CachedTransform.localPosition = Vector3.zero;
                dialog.CachedTransform.localScale = Vector3.one;
            }

            mDialogs.Remove(dialog);
            mDialogs.Add(dialog);
            dialog.Show();
        }

        /// <summary>
        /// 关闭弹框
        /// </summary>
        public void Close(DialogBase dialog)
        {
            if (dialog == null)
            {
                return;
            }

            mDialogs.Remove(dialog);
            GameObject mask;
            if (mMasks.TryGetValue(dialog, out mask))
            {
                mMasks.Remove(dialog);
                Object.Destroy(mask);
            }
            dialog.Dispose();
        }

        /// <summary>
        /// 关闭所有弹框
        /// </summary>
        public void Clear()
        {
            foreach (var dialog in mDialogs.ToArray())
            {
                Close(dialog);
            }
            mDialogs.Clear();
        }

        /// <summary>
        /// 按弹框类的 [RequirePrefab] 创建并显示
        /// </summary>
        private T Open<T>() where T : DialogBase
        {
            T dialog = MonoView.Create<T>().View;
            Show(dialog);
            return dialog;
        }
    }
}
