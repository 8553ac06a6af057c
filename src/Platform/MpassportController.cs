/*
 * Single entry point the game uses for account and payment SDKs. On first use, Instance() picks
 * one of three modes from UpgradeConfig: AnySDK handled by AnySDKManager, a branch class named
 * Plat_ plus PlatFormSdkLabel created by reflection and driven through AllSdkPlatform, or neither,
 * where built-in fallbacks apply. Each public member checks IsAnySDK and IsPlatReady and routes
 * the call accordingly; init leaves IsPlatReady false in AnySDK mode, so the two never both hold.
 * SDK callbacks such as LogoutSuccess and PaySuccess come back into this class. Game status
 * changes remember the previous status for RestoreLastGameStatus.
 */
using System;
using allSdk;
using anysdk;
using LitJson;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Controller.Spp;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform.Branch;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform{
	public class MpassportController
	{
		/// <summary>
		/// Created once by Instance() and reused afterwards.
		/// </summary>
		private static MpassportController controller = null;
		private const string ClassSpace = "Galletor.Hunter.Platform.Branch.";
		
		private GameStatusMode _curGameStatusMode;
		private GameStatusMode _lastGameStatusMode;
		
		
		/// <summary>
		/// The setter stores the old value in _lastGameStatusMode first, so RestoreLastGameStatus
		/// can step back one change.
		/// </summary>
		public GameStatusMode CurGameStatusMode
		{
		    get {return _curGameStatusMode;}
		
		    private set
		    {
		        _lastGameStatusMode = CurGameStatusMode;
		        _curGameStatusMode = value;
		    }
		}
		
		/// <summary>
		/// The branch adapter; it is set only on the path that makes IsPlatReady true.
		/// </summary>
		private IMpassport instance = null;
		public AntiAddictionMode antiAddictionStatus = AntiAddictionMode.ADULT;
		
		/// <summary>
		/// 平台账号管理状态
		/// </summary>
		public UserManagerMode UserManageStatus
		{
		    get{
		        if(IsPlatReady){
		            return instance.UserManageStatus;
		        }
		        
		        // Without a branch adapter, the fallback is RemendPassword.
		        return UserManagerMode.RemendPassword;
		    }
		}
		
		public bool IsPlatReady {get; private set; }
		
		#region Initialization
		public MpassportController()
		{
		    // Goes through the setter, so _lastGameStatusMode starts at the enum's default value.
		    CurGameStatusMode = GameStatusMode.InitSuccess;
		}
		
		public static MpassportController Instance()
		{
			if(controller==null)
			{
				controller = new MpassportController();
				// init runs only once, right after creation.
				controller.init();
			}
			return controller;
		}
		
		/// <summary>
		/// 初始化
		/// </summary>
		private void init()
		{
		    // DEFAULT and AnySDK builds get no branch adapter.
		    if(UpgradeConfig.PlatForm.Equals(PlatFormMode.DEFAULT.ToString()) || IsAnySDK) {
		        IsPlatReady = false;
		        return;
		    }

		    try
		    {
		        // A missing type is only logged here. CreateInstance then throws on the null type,
		        // and the catch marks the platform as not ready.
		        if (Type.GetType("Galletor.Hunter.Platform.Branch.Plat_" + UpgradeConfig.PlatFormSdkLabel) == null)
		        {
		            MLogger.LogError("IMpassport Type.GetType:(Galletor.Hunter.Platform.Branch.Plat_" + UpgradeConfig.PlatFormSdkLabel +
		                             ")==null");
		        }
		        instance = (IMpassport) Activator.CreateInstance(Type.GetType("Galletor.Hunter.Platform.Branch.Plat_" + UpgradeConfig.PlatFormSdkLabel));
		        // Turns on AllSdkMain debug mode whenever an adapter loads.
		        AllSdkMain.instance().setDebugMode(true);
		        IsPlatReady = true;
		    }
		    catch (Exception e)
		    {
		        MLogger.LogError("IMpassport instance error: Galletor.Hunter.Platform.Branch.Plat_" + UpgradeConfig.PlatFormSdkLabel + ",error msg=" + e.Message);
		        IsPlatReady = false;
		    }
		    
		}
		
		/// <summary>
		/// 初始化SDK
		/// </summary>
		public void InitSDK()
		{
		    if (IsAnySDK) {
		        // The callbacks passed here and below are how the SDK reports logout, init and
		        // quit back to this controller.
		        AnySDKManager.Instance.Init(LogoutSuccess, InitSuccess, QuiteGame, SwitchAccountSuccess);
		    } else if (IsPlatReady) {
		       // GetInitSDKVO configures the branch's SDK object before init uses it.
		       AllSdkPlatform.instance().init(instance.GetInitSDKVO(),LogoutSuccess,InitSuccess, QuiteGame);
		    }
		    
		}

        /// <summary>
        /// Wired only into AnySDK init; in other modes it logs the player out instead of switching
        /// accounts.
        /// </summary>
        private void SwitchAccountSuccess(string info) {
            MLogger.Log("MpassportController, SwitchAccountSuccess");
            
            if (IsAnySDK) {
                SppController.Instance.InitStart(true);
                LoginController.Instance.loginSuccess(info);
            } else {
                LoginController.Instance.LogoutPlat();
                MLogger.LogError("MpassportController, 不支持AnySDK以外的接入方式调用此切换账号接口");
            }
        }

		public void LogoutSuccess(string info)
		{
		    //切换账号
            SppController.Instance.LoginOut();
            LoginController.Instance.LoginPlat();
		}

        /// <summary>
        /// 登录成功回调
        /// </summary>
        /// <param name="message">登录SDK返回信息</param>
        /// <returns></returns>
        public string LoginSuccess(string message)
        {
            MLogger.Log("MpassportController, LoginSuccess");
            if (IsPlatReady) {
                return instance.LoginSuccess(message);
            } else if (IsAnySDK) {
                // In AnySDK mode the message is parsed into LoginModel.Puinfo before delegating.
                var puinfo = JsonMapper.ToObject(message);
                LoginModel.Instance.Puinfo = puinfo.GetType<SppPuinfo>();
                return AnySDKManager.Instance.LoginSuccess(message);
            }
            // With neither mode active, the result is an empty string.
            return string.Empty;
        }

        /// <summary>
        /// 再次登录，封装form参数到SppPlayer
        /// </summary>
        /// <param name="form">常规form，需要添加参数在这添加，然后通过SppController推到服务器</param>
        public void LoginPlat(WWWForm form)
		{
            // Only a branch adapter adds fields; otherwise the form is left unchanged.
            if (IsPlatReady)
            {
                instance.LoginPlat(form);
            }
		}
		
		/// <summary>
		/// 封装平台添加的充值额外参数到SppPlayer
		/// </summary>
		/// <param name="form"></param>
		public void PayPlat(WWWForm form,Model.VO.Common.RechargeVO goods)
		{
		    if(IsPlatReady){
		       instance.PayPlat(form, goods);
		    }
		}
		
		/// <summary>
		/// 初始化SDK回调
		/// </summary>
		/// <param name="info">回调信息</param>
		public void InitSuccess(string info)
		{
            MLogger.Log("MpassportController info");
		}
		#endregion
		
		#region BasicFunctionality
		public void Login(AllSdkPlatform.LoginSuccessCallback callback, Action<string> anysdkCallback)
		{
		    if (IsAnySDK) {
		        AnySDKManager.Instance.Login(anysdkCallback);
		    } else if (IsPlatReady) {
                AllSdkPlatform.instance().login(instance.GetLoginVO(), callback);
		    } else {
                // With no mode available, only a tip dialog is shown and no login starts.
                DialogSystem.Instance.ShowTipsDialog(Singleton<LanguageSystem>.Instance.getText("system", "nullid"));    
		    }
		    
		}


        /// <summary>
        /// 显示平台相关的用户中心
        /// </summary>
        public void ShowPlatUserCenter()
        {
            if (IsPlatReady)
            {
                AllSdkPlatform.instance().userCenter(instance.GetUserCenterVO());    
            }
        }
		
		public void Logout()
		{
		    if (IsAnySDK) {
		        AnySDKManager.Instance.Logout();
		    } else if (IsPlatReady) {
			    AllSdkPlatform.instance().logout(instance.GetLogoutVO());
			} else {
			    // Without any SDK, logout is a direct server call, and the local session is
			    // cleared in its reply.
			    HTTP.JsonAct("?act=Index.logout", null, (ret) =>{ SppController.Instance.LoginOut(); });
			}
		}
		
		/// <summary>
		/// 充值列表等，需要服务器返回限制人数的地址，自定义区分
		/// 不支持默认获取与内置一样类型的平台
		/// 如要支持默认获取需要添加一个用包类型判定的支持
		/// </summary>
		public string GetPayListPath
		{
		    get{
		        if(IsPlatReady){
		            return instance.GetPayListPath;
		        }
		        
		        Debug.Log("未设置充值列表地址！");
		        // Falls back to a fixed pay-list script under Config.HTTPROOT.
		        return Framework.Config.Config.HTTPROOT+"pay/pay_ios_25pp.php?do=GetPayList";
		    }
		}
		
		/// <summary>
		/// 是否需要调用服务器端post获得订单号后，充值
		/// </summary>
		public bool needGetServerOrder
		{
		    get{
		        if(IsPlatReady){
		            return instance.needGetServerOrder;
		        }
		        
		        // Without an adapter, orders are always fetched from the server first.
		        return true;
		    }
		}
		
		/// <summary>
		/// 充值
		/// </summary>
		/// <param name="goods">商品模型</param>
		/// <param name="orderData">订单数据</param>
		public void Recharge(Model.VO.Common.RechargeVO goods, JsonData orderData=null)
		{
            if (IsPlatReady)
            {
                MLogger.LogError("MpassportController, Recharge");
                // Does nothing when no adapter is loaded. A null VO skips payment and only logs.
                IPlatform vo = instance.GetRechargeVO(goods, orderData);
                if (null != vo)
                {
                    AllSdkPlatform.instance().pay(vo, PaySuccess);
                }
                else
                {
                    MLogger.LogError("MpassportController,Recharge, vo=null");
                }
            }
		}
		
		/// <summary>
		/// 充值角色成功回调
		/// </summary>
		/// <param name="info">回调信息</param>
		// ReSharper disable once MemberCanBeMadeStatic.Local
		// ReSharper disable once ParameterHidesMember
		private void PaySuccess(string info)
		{
            MLogger.LogError("MpassportController, PaySuccess, info: " + info);
		    if(!IsPlatReady){
				return;
			}

		    MLogger.LogError("MpassportController, PaySuccess, IsPlatReady ok");
            // Only ANDROID_TENGXUN builds act on the result: the info string is posted as orderId
            // through the adapter's PayPlat (with null goods) and then through SppModel's balance
            // call. Other platforms only log.
            if (UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_TENGXUN.ToString()))
            {
                WWWForm form = new WWWForm();
                form.AddField("orderId", info);
			    instance.PayPlat(form, null);
                SppModel.Instance.TenCentPayBanlance(form, null);
                MLogger.LogError("MpassportController, PaySuccess, TenCentPayBanlance ok");
            }
		}
		#endregion
		
		
		#region GameStatusMethods

		public void RestoreLastGameStatus()
		{
		    // Example: after InitSuccess, then A, then B, last is A. Restoring sets current to A
		    // and last to B, so a second call returns to B.
		    SetGameStatus(_lastGameStatusMode);
		}
		
		
		/// <summary>
		/// 设置平台游戏状态
		/// </summary>
		public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
		{
		    // The status is recorded even when no adapter is loaded.
		    CurGameStatusMode = gameStatus;
		    if (IsPlatReady){
		        instance.SetGameStatus(gameStatus, nickname, uid);
		    }
		}
		#endregion
		
		#region QuitFunctionality
		/// <summary>
		/// 使用SDK退出框
		/// </summary>
		public bool useDefaultQuit
		{
		    get{
		        if(IsPlatReady){
		            return instance.useDefaultQuit;
		        }
		        
		        return true;
		    }
		}
		public void QuiteAction()
		{
		    if(IsPlatReady){
		        instance.QuiteAction();
		    }
		}
        public void InputHome()
        {
            if(IsPlatReady){
                instance.HomeInputAction();
            }
        }
		/// <summary>
		/// Quites the game.
		/// </summary>
		private void QuiteGame(string desc = "")
		{
            // This overload matches the SDK quit callback passed in InitSDK; a plain QuiteGame()
            // call binds to the public overload instead.
            Application.Quit();
		}
		public void QuiteGame()
		{
		    if (IsAnySDK) {
                // AnySDK decides how to quit; every other mode exits the app directly.
                AnySDKManager.Instance.QuitGame(false);
		    } else { 
			    Application.Quit();
			}
		}
		private void logoutCallBack(string desc)
		{
		}
        /// <summary>
        /// 免费钻石Action
        /// </summary>
		public void freeCashAction()
		{
            // Runs only when the adapter also reports ViewFreeCash.
            if(IsPlatReady && ViewFreeCash){
                instance.freeCashAction();
            }
		}

		public bool ViewFreeCash
		{
		    get {
		        if(IsPlatReady){
		            return instance.ViewFreeCash;
		        }

		        return false;
		    }
		}


        public PlatformNameEnum PlatFormName
        {
            get {
                if(IsAnySDK){
                    return AnySDKManager.Instance.PlatFormName;
                } if (IsPlatReady) {
                    return instance.PlatFormName;    
                }
                // With no SDK mode active, the enum's default value is returned.
                return default(PlatformNameEnum);
            }
        }

    public string PlatFormNameStr {
        get {
            return PlatFormName.ToString();
        }
    }

        #endregion


        public bool IsAnySDK {
            // Compares the configured platform string with the ANDROID_ANYSDK name; it is
            // evaluated on every access.
            get { return UpgradeConfig.PlatForm.Equals(PlatFormMode.ANDROID_ANYSDK.ToString()); }
        }
    public void WallowStatus()
    {
        if(IsPlatReady){
            instance.CheckWallow();
        }
    }

    public void ShowWallowAuthentication()
    {
        if(IsPlatReady){
            instance.ShowWallowAuthentication();
        }
    }
    }
}
