using System;
using Galletor.Hunter.Platform.VO;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;
using LitJson;
using allSdk;

namespace Galletor.Hunter.Platform.Branch
{
    /// <summary>
    /// MpassportController creates an implementation by reflection from the type named Plat_ plus
    /// the SDK label in this namespace. Each implementation therefore needs a parameterless
    /// constructor. The controller calls it only while IsPlatReady is true.
    /// </summary>
    public interface IMpassport
    {
        /// <summary>
        /// Gets the platform identifier.
        /// </summary>
        /// <value>The platform identifier.</value>
        PlatFormMode PlatFormID { get; }

        /// <summary>
        /// Gets the name of the platform.
        /// </summary>
        /// <value>The name of the platform.</value>
        PlatformNameEnum PlatFormName { get; }

        /// <summary>
        /// if false Use a separate set Reset the perfect forum system
        /// </summary>
        UserManagerMode UserManageStatus { get;}
		
		//用于获取支付平台类型
		//保留该方法,PP以外的平台,直接返回Null;
		//设置以及初始化活动。AllSDK的初始化必须有login接口才能正常初始化
		IPlatform GetInitSDKVO();

        IPlatform GetLoginVO();

        string LoginSuccess(string message);
		
		void LoginPlat(WWWForm form);

		void PayPlat(WWWForm form, RechargeVO goods);

        IPlatform GetUserCenterVO();

        IPlatform GetLogoutVO();

        /// <summary>
        /// Need the client to obtain the server order
        /// </summary>
        bool needGetServerOrder { get; }

        string getOrderPath { get; }

        /// <summary>
        /// orderData is null unless the server supplied an order. If this returns null, the
        /// controller logs it and starts no payment.
        /// </summary>
        IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null);

        /// <summary>
        /// nickname and uid are optional; UserModel passes only the status.
        /// </summary>
        void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null);

        string GetPayListPath { get; }

        bool useDefaultQuit { get; }

        /// <summary>
        /// Customize quit Action
        /// </summary>
        void QuiteAction();

        /// <summary>
        /// Custom Home Input Action
        /// </summary>
        void HomeInputAction();

        void freeCashAction();
        bool ViewFreeCash { get; }

        //实名认证
        void CheckWallow();
        //显示认证界面
        void ShowWallowAuthentication();
    }
}
