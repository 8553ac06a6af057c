/*
 * Base class for prefab-backed views. Create reads RequirePrefabAttribute and instantiates the
 * prefab, either directly from Resources or through BaseResourceManager. It then returns a
 * CreateViewRequest, which runs the view's LoadContent coroutine on M6Main.Instance and tracks
 * progress, errors and nested sub-views. A view binds its controller one frame after Start,
 * creating a default one by reflection if none was set, and unbinds it on dispose unless the
 * application is quitting. Destroying the GameObject and calling Dispose each lead to the other,
 * and flags make the teardown run once.
 */
namespace Galletor.Hunter.Framework
{
    using Galletor.Hunter.Framework.Manager;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using UnityEngine;

    /// <summary>
    /// Inherit this class to create your Mono View
    /// </summary>
    public class MonoView : MonoBehaviour, IDisposable, IView
    {
        #region Nested

        /// <summary>
        /// The constructors start the coroutine at once; callers poll IsDone, Progress and Error.
        /// </summary>
        public class CreateViewRequest<T> where T : MonoView
        {
            public CreateViewRequest(T view)
            {
                View = view;
                M6Main.Instance.StartCoroutine(run(M6Main.Instance));
            }

            public CreateViewRequest(string path)
            {
                M6Main.Instance.StartCoroutine(loadAndRun(path));
            }

            public string Error { get; private set; }
            /// <summary>
            /// Reports done on full progress or on any error, so a failed load also counts as done.
            /// </summary>
            public bool IsDone { get { return Progress >= 1 || Error != null; } }
            public float Progress { get; private set; }
            public T View { get; private set; }

            public override string ToString()
            {
                return string.Format("Loading {0} {1}% Error={2}", View, this.Progress * 100, this.Error);
            }

            private IEnumerator loadAndRun(string path)
            {
                GameObject ui = null;

                // LoadUI calls back before it returns, so ui is normally set before the wait loop
                // is reached.
                BaseResourceManager.Instance.LoadUI(path,(result)=>
                    {
                        ui = result;
                    });

                while (ui == null)
                {
                    yield return null;
                }

                View = ui.GetComponent<T>();

                yield return M6Main.Instance.StartCoroutine(run(M6Main.Instance));
            }

            /// <summary>
            /// Hides the view, then steps LoadContent by hand to interpret each yield. Null waits a
            /// frame, a YieldInstruction goes to Unity, a float sets Progress, and a MonoView is
            /// loaded as a sub-view first. One extra frame passes after every item. Progress
            /// becomes 1 at the end even after an error, and the top view is not shown here.
            /// </summary>
            private IEnumerator run(MonoBehaviour host)
            {
                View.Hide();
                var iterator = View.LoadContent();
                while (tryMoveNext(iterator))
                {
                    var current = iterator.Current;
                    if (current == null) 
                    {
                        yield return null;
                    } 
                    else if (current is YieldInstruction) 
                    {
                        yield return current;
                    } 
                    else if (current is float) 
                    {
                        Progress = (float)current;
                        // Logs the request through ToString, e.g. "Loading <view> 50% Error=" for
                        // progress 0.5.
                        Debug.Log(this);
                    } 
                    else 
                    {
                        var subView = current as MonoView;
                        if (subView != null)
                        {
                            yield return host.StartCoroutine(tryLoadView(host, subView));
                        }
                    }

                    yield return null;
                }
                Progress = 1;
                if (!string.IsNullOrEmpty(Error))
                {
                    Debug.LogWarning("[MonoView]Error->" + Error);
                }
            }

            /// <summary>
            /// Same stepping as run but without progress reporting. The sub-view is shown once its
            /// content ends, even after an error.
            /// </summary>
            private IEnumerator tryLoadView(MonoBehaviour host, MonoView view)
            {
                view.Hide();
                var iterator = view.LoadContent();
                while (tryMoveNext(iterator))
                {
                    var current = iterator.Current;
                    if (current == null)
                    {
                        yield return null;
                    }
                    else if (current is YieldInstruction)
                    {
                        yield return current;
                    }
                    else
                    {
                        var subView = current as MonoView;
                        if (subView != null)
                        {
                            yield return host.StartCoroutine(tryLoadView(host, subView));
                        }
                    }
                    yield return null;
                }

                // Error belongs to the whole request, so a sub-view can log an error raised
                // anywhere earlier in the load.
                if (!string.IsNullOrEmpty(Error))
                {
                    Debug.LogWarning("[MonoView]Error->" + Error);
                }
                view.Show();
            }

            /// <summary>
            /// An exception from LoadContent is stored as Error and ends the iteration as if the
            /// content had finished; a later exception overwrites the message.
            /// </summary>
            private bool tryMoveNext(IEnumerator iterator)
            {
                try
                {
                    return iterator.MoveNext();
                }
                catch (Exception ex)
                {
                    Error = ex.Message;
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Raised from OnEnable only after Start has run, so it fires on re-shows and not on the
        /// first show.
        /// </summary>
        public event Action Shown;

        #region Fields

        private GameObject mCachedGameObject;
        private Transform mCachedTransform;
        private IController mCurrentController;
        /// <summary>
        /// Set by OnDestroy so that Dispose does not call Destroy on a GameObject already being
        /// destroyed.
        /// </summary>
        private bool mIsDestoryed;
        /// <summary>
        /// Set on quit so that OnDestroy and OnDispose skip teardown during shutdown.
        /// </summary>
        private bool mIsShuttingDown;
        /// <summary>
        /// Set in Start, and checked by OnEnable and the Controller setter to delay work until the
        /// view has started.
        /// </summary>
        private bool mIsStarted;

        #endregion

        #region Properties

        public GameObject CachedGameObject
        {
            get
            {
                if (mCachedGameObject == null)
                {
                    mCachedGameObject = this.gameObject;
                }
                return mCachedGameObject;
            }
        }

        public Transform CachedTransform
        {
            get
            {
                if (mCachedTransform == null)
                {
                    mCachedTransform = this.transform;
                }
                return mCachedTransform;
            }
        }

        public bool IsVisible
        {
            get { return this.gameObject.activeInHierarchy; }
        }

        #endregion

        #region IDisposable

        protected bool IsDisposing { get; set; }

        public void Dispose()
        {
            // Makes re-entry a no-op. The Destroy below later triggers OnDestroy, which calls
            // Dispose again and returns here.
            if (IsDisposed || IsDisposing)
            {
                return;
            }

            IsDisposing = true;

            if(!mIsDestoryed)
                Destroy(this.gameObject);

            OnDispose();

            IsDisposed = true;
        }

        #endregion

        #region IView

        /// <summary>
        /// Gets or sets the view's controller.
        /// </summary>
        public virtual IController Controller
        {
            get
            {
                // Resolved lazily on the first read, and stays null when no matching controller
                // type exists.
                if (mCurrentController == null)
                    mCurrentController = createDefaultController();

                return mCurrentController;
            }
            set
            {
                if (mCurrentController == value)
                    return;

                // The old controller is unbound, and the new one is bound right away only after
                // Start; otherwise Start binds it.
                if (mCurrentController != null)
                    mCurrentController.Unbind(this);

                mCurrentController = value;

                if (mIsStarted)
                    mCurrentController.Bind(this);
            }
        }

        public bool IsDisposed { get; private set; }

        public virtual void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            this.gameObject.SetActive(true);
        }

        #endregion

        #region Public

        public static CreateViewRequest<T> Create<T>() where T : MonoView
        {
            var viewType = typeof(T);
            // inherit is false, so the attribute must sit on T itself.
            var prefabAttributeObj = viewType.GetCustomAttributes(typeof(RequirePrefabAttribute), false).SingleOrDefault();
            var prefabAttribute = prefabAttributeObj as RequirePrefabAttribute;

            if (prefabAttribute == null)
            {
                throw new ArgumentException("RequirePrefabAttribute not defined.");
            }

            // Bundled prefabs are loaded through BaseResourceManager inside the request's
            // coroutine. Others are loaded and instantiated here before the request is created.
            if (prefabAttribute.Bundled)
            {
                var request = new CreateViewRequest<T>(prefabAttribute.Path);
                return request;
            }
            else
            {
                var prefab = Resources.Load(prefabAttribute.Path);
                if (prefab == null)
                {
                    Debug.LogError("Can't load prefab at path " + prefabAttribute.Path + ".");
                }
                var ui = (GameObject)Instantiate(prefab);
                var view = ui.GetComponent<T>();
                
                var request = new CreateViewRequest<T>(view);
                return request;
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Override as a coroutine. Yield null to wait a frame, a YieldInstruction to wait on it, a
        /// float for progress where 1 means complete, or a MonoView to load it as a child. The
        /// default yields nothing, so loading finishes at once.
        /// </summary>
        protected virtual IEnumerator LoadContent()
        {
            yield break;
        }

        protected virtual void OnDispose()
        {
            // Skipped during shutdown so that controllers are not called while the application
            // quits.
            if (mCurrentController != null && !mIsShuttingDown)
            {
                mCurrentController.Unbind(this);
            }
        }

        protected virtual void OnHide()
        { }

        protected virtual void OnShow()
        { }

        protected virtual void OnStart()
        { }


        protected virtual void Awake()
        { }

        protected void OnApplicationQuit()
        {
            mIsShuttingDown = true;
        }

        protected virtual void OnDestroy()
        {
            // On quit, teardown is skipped entirely; otherwise the view is marked destroyed so
            // Dispose does not call Destroy again.
            if (mIsShuttingDown)
            {
                return;
            }
            mIsDestoryed = true;
            Dispose();
        }

        protected virtual void OnDisable()
        {
            OnHide();
        }

        protected virtual void OnEnable()
        {
            // Unity enables the object before Start, so the first show skips this block, and Start
            // calls OnShow itself.
            if (mIsStarted)
            {
                this.OnShow();
                if (Shown != null)
                {
                    Shown();
                }
            }
        }

        /// <summary>
        /// Runs as a coroutine: OnStart, then the started flag, then OnShow, and binding waits one
        /// frame.
        /// </summary>
        protected IEnumerator Start()
        {
            OnStart();
            mIsStarted = true;
            this.OnShow();
            yield return null;
            // Reading Controller here creates the default controller when none was assigned.
            if (Controller != null)
            {
                Controller.Bind(this);
            }
        }

        #endregion

        /// <summary>
        /// Finds a non-abstract type in the executing assembly that is assignable to ControllerBase
        /// of this view's exact type, and creates it with its parameterless constructor. Returns
        /// null when no type matches, and only the first match is instantiated.
        /// </summary>
        private IController createDefaultController()
        {
            var viewType = this.GetType();
            var baseType = typeof(ControllerBase<>);
            var controllerBaseType = baseType.MakeGenericType(viewType);
            var controller = Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => controllerBaseType.IsAssignableFrom(type) && !type.IsAbstract)
                .Select(type => Activator.CreateInstance(type)).FirstOrDefault();
            return (IController)controller;
        }

        /// <summary>
        /// Runs the callback at the end of the current frame; it must be started with
        /// StartCoroutine.
        /// </summary>
        protected IEnumerator InvokeLater(Action callback)
        {
            yield return new WaitForEndOfFrame();
            callback();
        }
    }
}
