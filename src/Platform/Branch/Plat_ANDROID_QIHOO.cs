/*
 * Adapts the game's IMpassport contract to the Android360 SDK object. One shared plat instance is
 * configured and handed out for init, login, user center, logout and payment. LoginSuccess keeps
 * the raw SDK login JSON and pulls out access_token. LoginPlat later replays that JSON into the
 * server login form, and GetRechargeVO reuses the stored token when it fills the pay parameters.
 * So LoginSuccess must run before either of them; most other members return fixed values or do
 * nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using allSdk;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch
{
public class Plat_ANDROID_QIHOO:IMpassport 
{
    /// <summary>
    /// Maps each key of the SDK login JSON to the form field name it is posted under. The "message"
    /// entry holds the raw JSON instead and is skipped when posting.
    /// </summary>
    private Dictionary<string,string> loginDict;
    /// <summary>
    /// Set by LoginSuccess and passed as the first pay parameter in GetRechargeVO.
    /// </summary>
    private string access_token;

	//android 360初始化
    Android360 plat=new Android360();
    
    public Plat_ANDROID_QIHOO()
    {
    }
    
    /// <summary>
    /// 当前平台ID
    /// </summary>
    /// <value>The plat form I.</value>
    public PlatFormMode PlatFormID
    {
        get{ return PlatFormMode.ANDROID_QIHOO;}
    }

    
    /// <summary>
    /// 当前SDK平台
    /// </summary>
    public allSdk.PlatformNameEnum PlatFormName
    {
        get {return PlatformNameEnum.PLATFORM_360CHENGLONG;}
    }
    
    /// <summary>
    /// 平台账号管理状态
    /// </summary>
    public UserManagerMode UserManageStatus
    {
        get {return UserManagerMode.UserCenter;}
    }
    
    /// <summary>
    /// 获取初始化VO
    /// demo 实例
    ///		MpassportController.Instance.GetInitSDKVO().qihu.setTheme(true,true);
    ///		MpassportController.Instance.GetInitSDKVO().unusual.setExceptionUpload(true, false);
    /// </summary>
    /// <returns></returns>
    public allSdk.IPlatform GetInitSDKVO()
    {
        // Re-applies the init flags on every call before returning the shared SDK object.
        plat.setInitParameter(false, false);
        return plat;
    }
    
    /// <summary>
    /// 获取登录VO
    /// </summary>
    /// <returns></returns>
    public allSdk.IPlatform GetLoginVO()
    {
        return plat;
    }

    /// <summary>
    /// 平台登录成功后回调
    /// </summary>
    /// <param name="message">登录SDK返回数据</param>
    public string LoginSuccess(string message)
    {
        // Rebuilt on each login, so a later login replaces the earlier message and token.
        loginDict=new Dictionary<string, string>();
        loginDict.Add("access_token","access_token");
        loginDict.Add("message",message);
        JsonData data=JsonParse.decode(loginDict["message"]);

        // The SDK JSON must contain access_token; its value is kept for the later payment call.
        access_token = data["access_token"].GetType<string>();
        
        // Returns a fixed display label rather than anything read from the message.
        return "360用户";
    }

    /// <summary>
    /// 再次请求登录
    /// </summary>
    /// <param name="form"></param>
    public void LoginPlat(WWWForm form)
    {

        // Reads loginDict, so LoginSuccess must have run first. With the single mapping set there,
        // the form gets one field, access_token, holding the token taken from the stored JSON.
        JsonData data=JsonParse.decode(loginDict["message"]);

        foreach  (string key in loginDict.Keys) {
            if (key.Equals("message")) {
                continue;
            }
            form.AddField(loginDict[key], data[key].GetType<string>());
        }
    }
    public void PayPlat(WWWForm form, RechargeVO goods)
    {
    }


    /// <summary>
    /// 获取用户中心VO
    /// </summary>
    /// <returns></returns>
    public allSdk.IPlatform GetUserCenterVO()
    {
        return plat;
    }


    /// <summary>
    /// 获取登出VO
    /// </summary>
    /// <returns></returns>
    public allSdk.IPlatform GetLogoutVO()
    {
        return plat;
    }


    /// <summary>
    /// Tells the controller that payment expects a server-issued order first.
    /// </summary>
    public bool needGetServerOrder
    {
        get { return true;}
    }


    public bool UseMuhePP
    {
        get { return false; }
    }


    public string getOrderPath
    {
        get {return null;}
    }


    /// <summary>
    /// 获取充值VO
    /// demo 实例
    ///		MpassportController.Instance.GetRechargeVO().setPayParameter("500.0元宝", "元宝", "ssss", "10", "Pxrm6-v", "1", "serverId", "serverName", "extern");
    /// </summary>
    /// <returns>IPlatform</returns>
    public allSdk.IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
    {
        // orderData is indexed directly, so callers must pass the server order JSON with an
        // orderId even though the parameter defaults to null; the id travels as the last, custom
        // parameter.
        string orderid = orderData["orderId"].GetType<string>();
        // The amount is sent in fen, so goods.rmb 6 becomes "600". The user id comes from
        // LoginModel's Puinfo, the role from UserModel's Uid, and the server id from the current
        // server.
        plat.setPayParameter(
            access_token,
            Galletor.Hunter.Model.Login.LoginModel.Instance.Puinfo.platUid,	//填写当前登录用户的用户ID
            (goods.rmb*100).ToString(),	//游戏内商品购买时花费金额，以分做单位，必选=====
            "10",	//支付类型，建议填写“10”，必选===
            goods.diamond +"钻石",	//商品名称，必选===
            goods.id.ToString(),	//商品ID，必选===
            @"http://spp.android.m6.example/Callback/ANDROID_QIHOO.php",	//回调URL，业务自定义地址，必选===
            "暗黑猎人OL",	//游戏名称（例如：QQ幻想，XXSSS）===
            Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Model.User.UserModel>.Instance.UserName,	//用户名，必选===
            Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Model.User.UserModel>.Instance.Uid,	//用户角色=====optional
            Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString(),	//游戏ServerID=====
            string.Empty, //游戏服务器名称=====optional
            orderid); //自定义参数=====
        return plat;
    }
    
    /// <summary>
    /// 设置游戏状态
    /// </summary>
    /// <param name="gameStatus">当前游戏状态</param>
    /// <param name="nickname">昵称</param>
    /// <param name="uid">uid</param>
    public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
    {

    }
    
    
    /// <summary>
    /// 充值列表等，需要服务器返回限制人数的地址，自定义区分
    /// </summary>
    public string GetPayListPath
    {
        get{return string.Empty;}
    }
    
    /// <summary>
    /// 使用SDK退出框
    /// </summary>
    public bool useDefaultQuit
    {
        // The SDK's own quit dialog handles exiting, which is why QuiteAction is empty here.
        get{return true;}
    }
    
    public void QuiteAction(){}


    public void HomeInputAction()
    {
        
    }


    public void freeCashAction()
    {
    }


    public bool ViewFreeCash
    {
        get { return false;}
    }

    public void CheckWallow()
    {
    }

    public void ShowWallowAuthentication()
    {
    }
}
}
