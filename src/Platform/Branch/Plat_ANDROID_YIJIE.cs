/*
 * Adapts IMpassport to the AndroidYijie SDK object, sharing one plat instance across init, login,
 * user center, logout and pay. LoginSuccess stores the raw login JSON and builds the player
 * identity from the channel id and channel user id. LoginPlat then copies six fields of that JSON
 * into the server login form. GetRechargeVO first reports the current role to the SDK through the
 * Android activity, then sets pay parameters with a comma-joined custom string that carries the
 * server order id. LoginSuccess must come before LoginPlat; most other members return fixed values
 * or do nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using allSdk;
using LitJson;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform.VO;

namespace Galletor.Hunter.Platform.Branch
{
public class Plat_ANDROID_YIJIE:IMpassport 
{
    /// <summary>
    /// Keys are fields of the SDK login JSON; values are the form field names they are posted
    /// under, and here each name equals its key. The "message" entry holds the raw JSON and is
    /// never posted.
    /// </summary>
    private Dictionary<string,string> loginDict;
    
    //android易接初始化
    AndroidYijie plat=new AndroidYijie();
    
    public Plat_ANDROID_YIJIE()
    {
    }
    
    /// <summary>
    /// 当前平台ID
    /// </summary>
    /// <value>The plat form I.</value>
    public PlatFormMode PlatFormID
    {
        get{ return PlatFormMode.ANDROID_YIJIE;}
    }

    
    /// <summary>
    /// 当前SDK平台
    /// </summary>
    public allSdk.PlatformNameEnum PlatFormName
    {
        get {return PlatformNameEnum.PLATFORM_YIJIE;}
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
        // Sets the app credentials on every call before the shared object is returned.
        plat.setInitParameter("YOUR_APP_ID","YOUR_APP_KEY");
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
        // Recreated on each login, so LoginPlat only replays the latest message.
        loginDict=new Dictionary<string, string>();
        loginDict.Add("id","id");	//用户唯一标识id
        loginDict.Add("channelid","channelid");	//渠道号
        loginDict.Add("channeluserid","channeluserid");	//渠道用户唯一ID
        loginDict.Add("token","token");	//渠道用户验证Token
        loginDict.Add("productcode","productcode");	//产品码, 例如 123。对应 9158 的产品码
        loginDict.Add("username","username");	//用户名,游戏将以用户名为用户区分
        loginDict.Add("message",message);
        JsonData data=JsonParse.decode(loginDict["message"]);

        // Strips braces and hyphens from channelid so it can prefix the user id. For example,
        // channelid "{AB-12}" and channeluserid "u9" give "AB12u9".
        var type = data["channelid"].GetType<string>().Replace("{", string.Empty).Replace("}", string.Empty).Replace("-", string.Empty);
        
        return type + data["channeluserid"].GetType<string>();
    }


    /// <summary>
    /// 再次请求登录
    /// </summary>
    /// <param name="form"></param>
    public void LoginPlat(WWWForm form)
    {
        MLogger.LogWarning("Plat_ANDROID_YIJIE ok");
        MLogger.LogWarning("Plat_ANDROID_YIJIE, message received");
        // Needs the loginDict built by LoginSuccess. Each of the six non-message keys must exist
        // in the stored JSON, and each is added as a form field of the same name.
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


    public bool needGetServerOrder
    {
        get {return true;}
    }


    public bool UseMuhePP
    {
        get { return false; }
    }


    public string getOrderPath
    {
        get { return null;}
    }


    /// <summary>
    /// 获取充值VO
    /// demo 实例
    ///		MpassportController.Instance.GetRechargeVO().setPayParameter("500.0元宝", "元宝", "ssss", "10", "Pxrm6-v", "1", "serverId", "serverName", "extern");
    /// </summary>
    /// <returns>IPlatform</returns>
    public allSdk.IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
    {
        // Reaches the current Android activity through UnityPlayer, so this path works only on an
        // Android device. The using blocks release the Java references once the role data has been
        // sent.
        using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject Hloop = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                var roleData = Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Model.User.UserModel>.Instance;
                // Role id, name, level, server id and server name are sent on every recharge,
                // before the pay parameters are set.
                AndroidYijie.setRoleData(Hloop.GetRawObject(),
                    roleData.Uid.ToString(),
                    roleData.UserName,
                    roleData.Level.ToString(),
                    Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString(),
                    Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverName
                    );

                // The same role JSON, with balance and vip level added, is sent in turn under four
                // event names.
                SFJSONObject jsonParams=new SFJSONObject();
                jsonParams.put("roleId", roleData.Uid.ToString());
                jsonParams.put("roleName",roleData.UserName);
                jsonParams.put("roleLevel",roleData.Level.ToString());
                jsonParams.put("zoneId", Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString());
                jsonParams.put("zoneName",Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverName);
                jsonParams.put("balance", roleData.Diamond.ToString());
                jsonParams.put("vip", roleData.Viplv.ToString());
                jsonParams.put("partyName", "无帮派"); //(必填参数) partyName为玩家角色工会名ss
                jsonParams.put("roleCTime", "21322222");
                jsonParams.put("roleLevelMTime", "54456556");
                AndroidYijie.setData(Hloop.GetRawObject(),"createrole",jsonParams.ToString());
                AndroidYijie.setData(Hloop.GetRawObject(),"levelup",jsonParams.toString());
                AndroidYijie.setData(Hloop.GetRawObject(),"enterServer",jsonParams.toString());
                AndroidYijie.setData(Hloop.GetRawObject(),"loginGameRole",jsonParams.toString());
            }
        }

        
        
        MLogger.LogWarning("Plat_ANDROID_YIJIE, GetRechargeVO");
        // orderData must carry orderId even though it defaults to null.
        string orderid = orderData["orderId"].GetType<string>();
        // eg.  orderid前缀（不需要和服务器openid相同），通过拼接可以保证orderid的唯一性,如此订单查询时request也都是唯一的
        string orderExData = Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverId + "," + Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Model.User.UserModel>.Instance.Uid + "," + orderid + "," + goods.id+","+UpgradeConfig.GameName;
        // The amount is goods.rmb as text, with no unit conversion.
        plat.setPayParameter(
            Galletor.Hunter.Framework.Common.Singleton<Galletor.Hunter.Model.User.UserModel>.Instance.Uid,	//游戏币区分账户用userId)
            //序列号／商品标识／支付金额
            goods.rmb.ToString(),
            Galletor.Hunter.Model.Login.LoginModel.Instance.CurrentServer.serverId.ToString(),	//当前选择的服务器ID
            goods.product_name,	//支付商品的名称
            orderExData);//自定义参数(回调时给出)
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
