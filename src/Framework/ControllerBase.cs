/*
 * Base for controllers that own one view. The view is created on demand, and Bind and Unbind
 * attach or detach it while calling OnBind and OnUnbind hooks for subclasses.
 */
namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 控制器基类：持有视图，视图第一次用到时创建，视图启动时绑定、销毁时解绑
    /// </summary>
    public abstract class ControllerBase<T> : IController<T> where T : MonoView
    {
        private T mView;

        public T View
        {
            get
            {
                // Reading View creates a view whenever none is alive, so callers that only want an
                // existing view check IsViewAlive first.
                if (!IsViewAlive)
                {
                    mView = CreateView();
                }
                return mView;
            }
            protected set { mView = value; }
        }

        public bool IsViewAlive
        {
            get { return mView != null && !mView.IsDisposed; }
        }

        public void Bind(T view)
        {
            mView = view;
            OnBind(view);
        }

        public void Unbind(T view)
        {
            OnUnbind(view);
            // The reference is cleared only if it is the view being unbound, so unbinding a stale
            // view leaves a newer one in place.
            if (mView == view)
            {
                mView = null;
            }
        }

        void IController.Bind(IView view)
        {
            // The cast throws InvalidCastException when given a view of another type.
            Bind((T)view);
        }

        void IController.Unbind(IView view)
        {
            Unbind((T)view);
        }

        protected virtual T CreateView()
        {
            var request = MonoView.Create<T>();
            request.View.Controller = this;
            return request.View;
        }

        protected virtual void OnBind(T view)
        {
        }

        protected virtual void OnUnbind(T view)
        {
        }
    }
}
