// Stand-in of the channel SDKs' Android bridges (allSdk.AndroidXiaomi ... AndroidYijie, SFJSONObject): each keeps the
// order id of the pay parameters its branch sets and names the fields of its sign-in message (the keys the branch
// reads); nothing is sent to a channel (see AllSdk.cs).
using System.Collections.Generic;
using System.Text.Json;

namespace allSdk
{
    /// <summary>
    /// Each bridge's setters send nothing to a channel: init, role and message setters are empty,
    /// and a pay setter only records an order id for AllSdkPlatform.pay. Most take it from their
    /// order id argument, but AndroidDM takes the first comma-separated field of ext, AndroidYijie
    /// takes the third field of ext (or all of ext when it has fewer than three fields), and
    /// Android360 takes appExtInfo whole.
    /// </summary>
    public class AndroidXiaomi : AndroidSdkBase
    {
        public void setInitParameter(string appId, string appKey) { }
        public void setPayParameter(string orderId, string extInfo, string rmb, string diamond, string vip, string level,
            string society, string userName, string uid, string serverName)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "uid", uid }, { "session", token }, { "nickName", name } }; }
    }

    public class Android456 : AndroidSdkBase
    {
        public void setInitParameter(int appId, string appKey) { }
        public void setPayParameter(string orderId, string productName, string productId, string rmb, string amount, string attach)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "userId", uid }, { "userName", name }, { "loginTm", "0" }, { "sign", token } }; }
    }

    public class AndroidAMIGO : AndroidSdkBase
    {
        public void setInitParameter() { }
        public void setPayParameter(string orderId, string submitTime) { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "playId", uid }, { "token", token } }; }
    }

    public class AndroidBaidu : AndroidSdkBase
    {
        public void setInitParameter(int appId, string appKey) { }
        public void setPayParameter(string orderId, string productName, string amount, int ratio, string attach)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "Uid", uid }, { "AccessToken", token } }; }
    }

    public class AndroidDM : AndroidSdkBase
    {
        public void setInitParameter(int appId, string appKey) { }
        public void setPayParameter(string uid, string rmb, string serverId, string productName, string ext)
        { OrderId = ext.Split(',')[0]; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "logintime", "0" }, { "appid", "0" }, { "username", name }, { "token", token } }; }
    }

    public class AndroidHuawei : AndroidSdkBase
    {
        public void setInitParameter(string appId, string cpId, string privateKey) { }
        public void setPayParameter(string amount, string productName, string productDesc, string orderId, string cpId, string sign, string attach)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "accesstoken", token }, { "username", name } }; }
    }

    public class AndroidLenovo : AndroidSdkBase
    {
        public void setInitParameter(string appId) { }
        public void setPayParameter(string key, string waresId, string price, string orderId, string amount, string attach)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "lpsust", token } }; }
    }

    public class AndroidOppo : AndroidSdkBase
    {
        public void setInitParameter(string appKey, string appSecret, int orientation) { }
        public void setPayParameter(string orderId, string extInfo, int amount, string productName, string productDesc, string callbackUrl)
        { OrderId = orderId; }
        public void setSendMessageParameter(string message) { }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "ssoid", uid }, { "token", token }, { "username", name } }; }
    }

    public class AndroidQianbao : AndroidSdkBase
    {
        public void setInitParameter(string appCode) { }
        public void setLoginParameter(string session) { }
        public void setPayParameter(string orderId, string payCode, string notifyUrl, string sign)
        { OrderId = orderId; }
        public void setSendMessageParameter(string message) { }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "userId", uid } }; }
    }

    public class AndroidTengxun : AndroidSdkBase
    {
        /// <summary>The login kind the branch asked for (setLoginParameter).</summary>
        public string loginType;
        public void setInitParameter() { }
        public void setLoginParameter(string type) { loginType = type; }
        public void setPayParameter(string orderId, string zoneId, string amount, bool canChange, int resId, string userId)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        {
            return new Dictionary<string, string> {
                { "openid", uid }, { "accessToken", token }, { "payToken", token }, { "pf", "local" }, { "pfKey", "local" } };
        }
    }

    public class AndroidTharn : AndroidSdkBase
    {
        public void setPayParameter(string roleName, string productId, string orderId, string otherInfo, string gameName)
        { OrderId = orderId; }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "roleName", name }, { "token", token }, { "userName", name } }; }
    }

    public class AndroidUC : AndroidSdkBase
    {
        public void setInitParameter(int gameId, int cpId, int serverId) { }
        public void setPayParameter(string extInfo, string orderId, int amount) { OrderId = orderId; }
        public void setSendMessageTOSDKParameter(string roleId, string roleName, string level, string zoneId, string zoneName)
        { }
        public void quit() { }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "sid", token } }; }
    }

    public class AndroidVivo : AndroidSdkBase
    {
        public void setInitParameter(string appId) { }
        public void setPayParameter(string orderNumber, string accessKey, string title, string desc, int amount, string extInfo)
        { OrderId = orderNumber; }
        public void setRoleGradeParameter(string roleId, string level, string roleName, string zoneId, string zoneName)
        { }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "authtoken", token }, { "username", name } }; }
    }

    public class Android360 : AndroidSdkBase
    {
        public void setInitParameter(bool landscape, bool bgTransparent) { }
        public void setPayParameter(string accessToken, string qihooUserId, string moneyAmount, string exchangeRate,
            string productName, string productId, string notifyUri, string appName, string appUserName, string appUserId,
            string serverId, string serverName, string appExtInfo)
        {
            OrderId = appExtInfo;
        }
        internal override Dictionary<string, string> LoginFields(string uid, string name, string token)
        { return new Dictionary<string, string> { { "access_token", token } }; }
    }

    public class AndroidYijie : AndroidSdkBase
    {
        public void setInitParameter(string appId, string appKey) { }
        public void setPayParameter(string uid, string amount, string serverId, string productName, string ext)
        {
            var parts = ext.Split(',');
            OrderId = parts.Length > 2 ? parts[2] : ext;
        }
        public static void setRoleData(object activity, string roleId, string roleName, string roleLevel, string zoneId, string zoneName) { }
        public static void setData(object activity, string key, string value) { }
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
