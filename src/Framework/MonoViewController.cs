/*
 * Controller base that creates and shows its MonoView. Show(callback) starts CreateViewAsync on
 * M6Main.Instance, which reuses a live view or waits for a MonoView.Create request to finish. It
 * then sets itself as the view's controller, stores the view, shows it and invokes the callback.
 * CreateView does the same setup without waiting for loading.
 */
namespace Galletor.Hunter.Framework
{
    using System.Collections;

    public abstract class MonoViewController<T> : ControllerBase<T> where T : MonoView
    {
        public virtual void Show()
        {
            View.Show();
        }

        public virtual void Hide()
        {
            View.Hide();
        }

        #region ControllerBase

        public virtual void Show(System.Action callback)
        {
            M6Main.Instance.StartCoroutine(CreateViewAsync(()=>
                {
                    this.View.Show();
                    callback.Invoke();
                }));
        }

        protected override T CreateView()
        {
            var request = MonoView.Create<T>();
            T view = request.View;
            // Assigning Controller unbinds any earlier controller; this one is bound when the view
            // starts.
            view.Controller = this;
            

            return request.View;
        }

        protected virtual IEnumerator CreateViewAsync(System.Action callback)
        {
            // A live view is reused, and the callback runs at once without showing it again.
            if (IsViewAlive)
            {
                callback.Invoke();
                yield break;
            }

            var request = MonoView.Create<T>();
            // Waits until LoadContent has finished or failed.
            while (!request.IsDone)//如果还没加载就返回null
            {
                yield return null;
            }
            T view = request.View;
            view.Controller = this;
            View = request.View;

           
            // Errors are only logged; the callback still runs with the view as it was loaded.
            if (!string.IsNullOrEmpty(request.Error))
            {
                UnityEngine.Debug.LogError("Error->" + request.Error);
            }

            callback.Invoke();
        }

        protected override void OnBind(T view)
        {
            base.OnBind(view);
        }

        protected override void OnUnbind(T view)
        {
            base.OnUnbind(view);
        }

        #endregion

    }
}
