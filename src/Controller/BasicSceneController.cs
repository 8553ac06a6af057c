/*
 * Controller for a scene view that creates the view either at once or over several frames, wraps
 * the view's game object in a UI layer and points the view back at this controller. Binding a view
 * subscribes to its Shown event and adds a click sound to its buttons. Unbinding removes only the
 * Shown subscription.
 */
using System;
using System.Collections;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller
{
    public class BasicSceneController<T> : MonoViewController<T> where T : SceneBase
    {
        public virtual void Close()
        {
            if (null != this.View)
                View.Close();
        }

        protected override T CreateView()
        {
            var request = MonoView.Create<T>();
            UILayer.Create(request.View.CachedGameObject);
            request.View.Controller = this;
            return request.View;
        }

        /// <summary>
        /// If a view is already alive, the callback runs at once. Otherwise the request is polled
        /// once per frame until it is done, and then the view is assigned. The callback runs even
        /// when the request reports an error, which is only logged.
        /// </summary>
        protected override IEnumerator CreateViewAsync(Action callback)
        {
            if (IsViewAlive)
            {
                callback();
                yield break;
            }

            var request = MonoView.Create<T>();

            while (!request.IsDone)
                yield return null;
            UILayer.Create(request.View.CachedGameObject);
            request.View.Controller = this;
            this.View = request.View;
            if (!string.IsNullOrEmpty(request.Error))
                Debug.LogError("Error->" + request.Error);
            callback();
        }

        /// <summary>
        /// Adds a click-sound listener to the buttons on the view's own object and to those in its
        /// children, inactive ones included.
        /// </summary>
        void PlaySFX()
        {
            Button[] btnsLocal = View.GetComponents<Button>();
            for (int i = 0; i < btnsLocal.Length; i++)
                btnsLocal[i].onClick.AddListener(() => { AudioManager.Instance.PlayClick(); });
            btnsLocal = View.GetComponentsInChildren<Button>(true);
            for (int i = 0; i < btnsLocal.Length; i++)
                btnsLocal[i].onClick.AddListener(() => { AudioManager.Instance.PlayClick(); });
        }

        protected override void OnBind(T view)
        {
            view.Shown += OnViewShown;
            PlaySFX();
            base.OnBind(view);
        }

        protected virtual void OnHomeButtonClicked()
        {
            View.Home();
        }

        protected virtual void OnReturnButtonClicked()
        {
            View.Close();
        }

        protected override void OnUnbind(T view)
        {
            base.OnUnbind(view);
            view.Shown -= OnViewShown;
        }

        protected virtual void OnViewShown()
        {
        }
    }
}
