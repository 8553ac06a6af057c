// Stand-in of the channel SDKs' Android bridges (allSdk.AndroidXiaomi ... AndroidYijie, SFJSONObject): each keeps the
// parameters its branch sets and names the fields of its sign-in message (the keys the branch reads); nothing is
// sent to a channel (see AllSdk.cs).
using System.Collections.Generic;
using System.Text.Json;

namespace allSdk
{
    public class AndroidXiaomi : AndroidSdkBase
    {
        public void setInitParameter(string appId, string appKey) { Init(appId, appKey); }
        public void setPayParameter(string orderId, string extInfo, string rmb, string diamond, string vip, string level,
            string society, string userName, string uid, string serverName)
        { Pay(orderId, orderId, extInfo, rmb, diamond, vip, level, society, userName, uid, serverName); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "uid", uid }, { "session", token }, { "nickName", name } }; }
    }

    public class Android456 : AndroidSdkBase
    {
        public void setInitParameter(int appId, string appKey) { Init(appId, appKey); }
        public void setPayParameter(string orderId, string productName, string productId, string rmb, string amount, string attach)
        { Pay(orderId, orderId, productName, productId, rmb, amount, attach); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "userId", uid }, { "userName", name }, { "loginTm", "0" }, { "sign", token } }; }
    }

    public class AndroidAMIGO : AndroidSdkBase
    {
        public void setInitParameter() { Init(); }
        public void setPayParameter(string orderId, string submitTime) { Pay(orderId, orderId, submitTime); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "playId", uid }, { "token", token } }; }
    }

    public class AndroidBaidu : AndroidSdkBase
    {
        public void setInitParameter(int appId, string appKey) { Init(appId, appKey); }
        public void setPayParameter(string orderId, string productName, string amount, int ratio, string attach)
        { Pay(orderId, orderId, productName, amount, ratio, attach); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "Uid", uid }, { "AccessToken", token } }; }
    }

    public class AndroidDM : AndroidSdkBase
    {
        public void setInitParameter(int appId, string appKey) { Init(appId, appKey); }
        public void setPayParameter(string uid, string rmb, string serverId, string productName, string ext)
        { Pay(ext.Split(',')[0], uid, rmb, serverId, productName, ext); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "logintime", "0" }, { "appid", "0" }, { "username", name }, { "token", token } }; }
    }

    public class AndroidHuawei : AndroidSdkBase
    {
        public void setInitParameter(string appId, string cpId, string privateKey) { Init(appId, cpId, privateKey); }
        public void setPayParameter(string amount, string productName, string productDesc, string orderId, string cpId, string sign, string attach)
        { Pay(orderId, amount, productName, productDesc, orderId, cpId, sign, attach); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "accesstoken", token }, { "username", name } }; }
    }

    public class AndroidLenovo : AndroidSdkBase
    {
        public void setInitParameter(string appId) { Init(appId); }
        public void setPayParameter(string key, string waresId, string price, string orderId, string amount, string attach)
        { Pay(orderId, key, waresId, price, orderId, amount, attach); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "lpsust", token } }; }
    }

    public class AndroidOppo : AndroidSdkBase
    {
        public void setInitParameter(string appKey, string appSecret, int orientation) { Init(appKey, appSecret, orientation); }
        public void setPayParameter(string orderId, string extInfo, int amount, string productName, string productDesc, string callbackUrl)
        { Pay(orderId, orderId, extInfo, amount, productName, productDesc, callbackUrl); }
        public void setSendMessageParameter(string message) { Message(message); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "ssoid", uid }, { "token", token }, { "username", name } }; }
    }

    public class AndroidQianbao : AndroidSdkBase
    {
        public string LoginParameter { get; private set; }
        public void setInitParameter(string appCode) { Init(appCode); }
        public void setLoginParameter(string session) { LoginParameter = session; }
        public void setPayParameter(string orderId, string payCode, string notifyUrl, string sign)
        { Pay(orderId, orderId, payCode, notifyUrl, sign); }
        public void setSendMessageParameter(string message) { Message(message); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "userId", uid } }; }
    }

    public class AndroidTengxun : AndroidSdkBase
    {
        /// <summary>The login kind the branch asked for (setLoginParameter).</summary>
        public string loginType;
        public void setInitParameter() { Init(); }
        public void setLoginParameter(string type) { loginType = type; }
        public void setPayParameter(string orderId, string zoneId, string amount, bool canChange, int resId, string userId)
        { Pay(orderId, orderId, zoneId, amount, canChange, resId, userId); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        {
            return new Dictionary<string, string> {
                { "openid", uid }, { "accessToken", token }, { "payToken", token }, { "pf", "local" }, { "pfKey", "local" } };
        }
    }

    public class AndroidTharn : AndroidSdkBase
    {
        public void setPayParameter(string roleName, string productId, string orderId, string otherInfo, string gameName)
        { Pay(orderId, roleName, productId, orderId, otherInfo, gameName); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "roleName", name }, { "token", token }, { "userName", name } }; }
    }

    public class AndroidUC : AndroidSdkBase
    {
        public bool Quit { get; private set; }
        public void setInitParameter(int gameId, int cpId, int serverId) { Init(gameId, cpId, serverId); }
        public void setPayParameter(string extInfo, string orderId, int amount) { Pay(orderId, extInfo, orderId, amount); }
        public void setSendMessageTOSDKParameter(string roleId, string roleName, string level, string zoneId, string zoneName)
        { Message(roleId, roleName, level, zoneId, zoneName); }
        public void quit() { Quit = true; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "sid", token } }; }
    }

    public class AndroidVivo : AndroidSdkBase
    {
        public void setInitParameter(string appId) { Init(appId); }
        public void setPayParameter(string orderNumber, string accessKey, string title, string desc, int amount, string extInfo)
        { Pay(orderNumber, orderNumber, accessKey, title, desc, amount, extInfo); }
        public void setRoleGradeParameter(string roleId, string level, string roleName, string zoneId, string zoneName)
        { Message(roleId, level, roleName, zoneId, zoneName); }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "authtoken", token }, { "username", name } }; }
    }

    public class Android360 : AndroidSdkBase
    {
        public void setInitParameter(bool landscape, bool bgTransparent) { Init(landscape, bgTransparent); }
        public void setPayParameter(string accessToken, string qihooUserId, string moneyAmount, string exchangeRate,
            string productName, string productId, string notifyUri, string appName, string appUserName, string appUserId,
            string serverId, string serverName, string appExtInfo)
        {
            Pay(appExtInfo, accessToken, qihooUserId, moneyAmount, exchangeRate, productName, productId, notifyUri,
                appName, appUserName, appUserId, serverId, serverName, appExtInfo);
        }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "access_token", token } }; }
    }

    public class AndroidYijie : AndroidSdkBase
    {
        /// <summary>Role data and the data sets handed to the SDK (kept, not sent).</summary>
        public static string[] RoleData { get; private set; }
        public static readonly Dictionary<string, string> Data = new Dictionary<string, string>();

        public void setInitParameter(string appId, string appKey) { Init(appId, appKey); }
        public void setPayParameter(string uid, string amount, string serverId, string productName, string ext)
        {
            var parts = ext.Split(',');
            Pay(parts.Length > 2 ? parts[2] : ext, uid, amount, serverId, productName, ext);
        }
        public static void setRoleData(object activity, string roleId, string roleName, string roleLevel, string zoneId, string zoneName)
        { RoleData = new[] { roleId, roleName, roleLevel, zoneId, zoneName }; }
        public static void setData(object activity, string key, string value) { Data[key] = value; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        {
            return new Dictionary<string, string> {
                { "id", uid }, { "channelid", "{local}" }, { "channeluserid", uid }, { "token", token },
                { "productcode", "0" }, { "username", name } };
        }
    }

    /// <summary>The Yijie SDK's JSON object: pairs put in order, written as JSON text.</summary>
    public class SFJSONObject
    {
        private readonly Dictionary<string, string> _pairs = new Dictionary<string, string>();
        public void put(string key, string value) { _pairs[key] = value; }
        public override string ToString() { return JsonSerializer.Serialize(_pairs); }
        public string toString() { return ToString(); }
    }
}
