// Stand-in of the channel SDK front (allSdk: IPlatform, PlatformNameEnum, AllSdkMain, AllSdkPlatform).
// Nothing is sent to a channel: sign-in answers at once with the local user, through the callback the branch gives,
// in the message shape that branch reads; a payment answers unpaid (the success callback is not called) unless a
// test has called SetPaidForTest(true).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace allSdk
{
    /// <summary>The channels the client's branches name (default: SPP, the game's own accounts).</summary>
    public enum PlatformNameEnum
    {
        SPP,
        ANDROID_MoHe,
        ANDROID_AMIGO,
        ANDROID_BAIDU,
        ANDROID_DM,
        ANDROID_HUAWEI,
        ANDROID_LENOVO,
        ANDROID_OPPO,
        ANDROID_TENGXUN,
        ANDROID_TENGXUN_PASSPORT,
        ANDROID_THARN,
        ANDROID_UCGAME,
        ANDROID_VIVO,
        ANDROID_XIAOMI,
        PLATFORM_360CHENGLONG,
        PLATFORM_YIJIE,
        Leiting,
        YYH,
        Pyw,
    }

    /// <summary>What a branch hands to AllSdkPlatform: one channel's parameters.</summary>
    public interface IPlatform
    {
    }

    /// <summary>Base of the Android channel bridges: keeps the order id of the pay parameters, answers sign-in with the local user.</summary>
    public abstract class AndroidSdkBase : IPlatform
    {
        /// <summary>The order id among the pay parameters.</summary>
        public string OrderId { get; protected set; }

        public void sendMessageToSDK() { }

        /// <summary>The fields of the sign-in message this channel sends, for the given local user.</summary>
        internal abstract Dictionary<string, string> LoginFields(string uid, string name, string token);

        internal string LoginMessage()
        {
            string uid = AllSdkPlatform.LocalUserId, name = AllSdkPlatform.LocalUserName;
            return JsonSerializer.Serialize(LoginFields(uid, name, "local-token-" + uid));
        }
    }

    public class AllSdkMain
    {
        private static AllSdkMain _instance;
        public static AllSdkMain instance() { return _instance ?? (_instance = new AllSdkMain()); }

        public void setDebugMode(bool debug) { }
    }

    public class AllSdkPlatform
    {
        public delegate void LoginSuccessCallback(string message);

        /// <summary>The local user every sign-in answers with.</summary>
        public static string LocalUserId = "10001";
        public static string LocalUserName = "local";

        private static bool _paidForTest;
        /// <summary>Only a test may make payments answer paid.</summary>
        public static void SetPaidForTest(bool paid) { _paidForTest = paid; }

        private static AllSdkPlatform _instance;
        public static AllSdkPlatform instance() { return _instance ?? (_instance = new AllSdkPlatform()); }

        private Action<string> _logout;

        public void init(IPlatform vo, Action<string> logoutCallback, Action<string> initCallback, Action<string> quitCallback)
        {
            _logout = logoutCallback;
            if (initCallback != null) initCallback("init success");
        }

        public void login(IPlatform vo, LoginSuccessCallback callback)
        {
            var sdk = vo as AndroidSdkBase;
            if (callback != null) callback(sdk != null ? sdk.LoginMessage() : "{}");
        }

        public void logout(IPlatform vo)
        {
            if (_logout != null) _logout("logout");
        }

        /// <summary>The channel's user centre: there is none to show.</summary>
        public void userCenter(IPlatform vo) { }

        /// <summary>Unpaid unless a test set it paid; then the success callback gets the order id.</summary>
        public void pay(IPlatform vo, Action<string> paySuccess)
        {
            if (!_paidForTest)
            {
                Console.WriteLine("allSdk: payment not made (stand-in answers unpaid)");
                return;
            }
            var sdk = vo as AndroidSdkBase;
            string orderId = sdk != null ? sdk.OrderId : null;
            if (paySuccess != null) paySuccess(orderId ?? string.Empty);
        }
    }
}
