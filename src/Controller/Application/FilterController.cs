/*
 * Filters every HTTP request once registered through Initialize. Each request's callback is
 * wrapped. The wrapper hides the loading overlay using a shared counter and syncs server time. On
 * error, it tries a status handler and falls back to the message. It then dispatches the "system"
 * payload to keyed handlers and applies user, notice and title data. Last, it calls the original
 * callback. Handlers are found by reflection: every concrete type in this assembly that implements
 * IStatusHandler or ISystemHandler is created once.
 */
using Galletor.Hunter.Controller.Application.StatusHandlers;
using Galletor.Hunter.Controller.Application.SystemHandlers;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Application;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.View.Dialog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.Spp;

namespace Galletor.Hunter.Controller.Application
{
    /// <summary>
    /// 游戏请求管理器
    /// </summary>
    public class FilterController : IRequestFilter
    {
        private static readonly FilterController mInstance = new FilterController();

        /// <summary>
        /// Counts foreground requests still in flight. Example: two start, giving 2. The first
        /// returns, giving 1, and the overlay stays. The second returns, giving 0, and it closes.
        /// </summary>
        private int mLoadingLockCouner;

        /// <summary>
        /// One handler per StatusCode and per system key. Dictionary.Add throws if two discovered
        /// handlers share a code or key, which stops initialization.
        /// </summary>
        private readonly Dictionary<StatusCode, StatusHandlers.IStatusHandler> mStatusHandlers = new Dictionary<StatusCode, StatusHandlers.IStatusHandler>();
        private readonly Dictionary<string, SystemHandlers.ISystemHandler> mSystemHandlers = new Dictionary<string, SystemHandlers.ISystemHandler>();

        #region Public methods
        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterController()
        {
        }

        /// <summary>
        /// 获取单例
        /// </summary>
        public static FilterController Instance
        {
            get { return mInstance; }
        }

        public bool NeedCheckVersion
        {
            get;
            set;
        }

        #region IRequestFilter implements

        public int Priority
        {
            get { return 2; }
        }

        /// <summary>
        /// Shows loading now. The wrapper below is what turns it off, so every request that passes
        /// through here must get a response for the counter to return to zero.
        /// </summary>
        public void Filter(RequestContext context)
        {
            toggleLoading(context, true);

            // Captured so the wrapper can run the caller's callback last, after shared state is
            // updated.
            var originalCallback = context.Request.Callback;
            context.Request.Callback = response =>
            {
                toggleLoading(context, false);

                //同步服务器时间
                TimeManager.SyncServerTime(response.ct);
                // A matching status handler takes priority, and the message is shown only when
                // none exists. If FilterError is set, the wrapper stops here: system handlers,
                // notices and the original callback do not run.
                if (response.IsError)
                {
                    LoadingViewController.Instance.clear();
                    if (!handleStatus(response))
                    {
                        handleMessage(response);
                    }

                    if (context.Request.FilterError)
                    {
                        return;
                    }
                }

                // Runs for successful responses and for errors that were not filtered.
                HandleSystem(response);

                //处理通知
                if (response.Data != null && response.Data["currUser"] != null)
                {
                    Singleton<UserModel>.Instance.SetUserVO(response.data["currUser"].GetType<Galletor.Hunter.Model.VO.User.UserVO>());
                }

                if (response.Data != null && response.Data["mainNotice"] != null)
                {
                    ShowIconTipsController.Instance.SetActivityIcon(response.Data["mainNotice"]);
                }

                if (response.Data != null && response.Data["titles"] != null)
                {
                    int[] ids = response.Data["titles"].GetType<int[]>();
                    DialogSystem.Instance.ShowGetTitleDialog( ids);
                }

                if (originalCallback != null)
                {
                    originalCallback(response);
                    // Cleared so the original callback runs at most once, even if the wrapper is
                    // called again.
                    originalCallback = null;
                }
            };
        }

        #endregion

        public bool HandleStatus(GameResponse result)
        {
            return handleStatus(result);
        }

        /// <summary>
        /// Visits each registered handler and skips it when its key is absent or null in the
        /// payload. Returns true if any handler ran. Example: payload with key "a", handlers for
        /// "a" and "b": only "a" runs, and the result is true.
        /// </summary>
        public bool HandleSystem(GameResponse result)
        {
            if (result.system == null)
            {
                return false;
            }

            var flag = false;
            foreach (var item in mSystemHandlers)
            {
                if (!result.system.Keys.Contains(item.Key))
                {
                    continue;
                }

                var value = result.system[item.Key];
                if (value == null)
                {
                    continue;
                }

                var handler = item.Value;
                handler.Handle(value);
                flag = true;
            }
            return flag;
        }

        public void Initialize()
        {
            initializeStatusHandlers();
            initializeSystemHandlers();

            //	注册筛选器
            HTTP.Instance.RegisterFilter(this);

            NeedCheckVersion = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Deferred LINQ query: types are scanned and instances created only when it is enumerated.
        /// Interfaces and abstract types are excluded. Activator.CreateInstance needs each match to
        /// have a public parameterless constructor.
        /// </summary>
        private static IEnumerable<T> createInstances<T>()
        {
            var targetType = typeof(T);

            var instances = from type in typeof(FilterController).Assembly.GetTypes()
                            where targetType.IsAssignableFrom(type) && !type.IsAbstract
                            select (T)Activator.CreateInstance(type);

            return instances;
        }

        /// <summary>
        /// An empty message returns false and does nothing. Otherwise it closes loading, shows the
        /// message only for errors, and returns true.
        /// </summary>
        private bool handleMessage(GameResponse result)
        {
            if (string.IsNullOrEmpty(result.msg))
            {
                return false;
            }
            LoadingViewController.Instance.close();

            if (result.IsError)
            {
                Singleton<TopMsgController>.Instance.showMsg(result.msg);
            }

            return true;
        }

        /// <summary>
        /// Casts the raw status to StatusCode. A code with no handler returns false, so the caller
        /// falls back to the message.
        /// </summary>
        private bool handleStatus(GameResponse result)
        {
            StatusHandlers.IStatusHandler handler;
            if (!mStatusHandlers.TryGetValue((StatusCode)result.Status, out handler))
            {
                return false;
            }

            handler.Handle();
            return true;
        }

        private void initializeStatusHandlers()
        {
            // Cleared first so a repeated Initialize does not hit duplicate keys in Add.
            mStatusHandlers.Clear();
            foreach (var item in createInstances<StatusHandlers.IStatusHandler>())
            {
                mStatusHandlers.Add(item.Code, item);
            }

            UnityEngine.Debug.Log(mStatusHandlers.Count + " status handlers initialized.");
        }

        private void initializeSystemHandlers()
        {
            mSystemHandlers.Clear();
            foreach (var item in createInstances<SystemHandlers.ISystemHandler>())
            {
                mSystemHandlers.Add(item.Key, item);
            }

            UnityEngine.Debug.Log(mSystemHandlers.Count + " system handlers initialized.");
        }

        /// <summary>
        /// Background requests skip both the increment and the decrement, so the counter stays
        /// balanced. Show is called on every increment. Close is called only when the count returns
        /// to zero.
        /// </summary>
        private void toggleLoading(RequestContext context, bool isShow)
        {
            if (context.Request.IsInBackground)
            {
                return;
            }

            if (isShow)
            {
                mLoadingLockCouner++;
                LoadingViewController.Instance.Show();
            }
            else
            {
                mLoadingLockCouner--;
                if (mLoadingLockCouner == 0)
                {
                    LoadingViewController.Instance.close();
                }
            }
        }

        #endregion
    }
}
