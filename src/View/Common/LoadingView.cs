/*
 * Loading-progress view bound to the GUI/Common/LoadingView prefab; Awake only defers to
 * MonoView's base setup, adding no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Common{
    /// <summary>
    /// 进度条界面
    /// </summary>
    [RequirePrefab("GUI/Common/LoadingView")]
    public class LoadingView : MonoView {
        protected override void Awake() {
            base.Awake();
        }
    }
}
