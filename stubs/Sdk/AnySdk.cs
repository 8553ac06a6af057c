// Stand-in of the AnySDK front (anysdk.AnySDKManager): sign-in answers at once with the local user (the account
// fields SppPuinfo reads); a payment is not made (no callback, unpaid); logout and quit call the callbacks given
// to Init.
using System;
using System.Collections.Generic;
using System.Text.Json;
using allSdk;

namespace anysdk
{
    public class AnySDKManager
    {
        private static AnySDKManager _instance;
        public static AnySDKManager Instance { get { return _instance ?? (_instance = new AnySDKManager()); } }

        private Action<string> _logout, _quit;

        /// <summary>The channel AnySDK runs under: the game's own accounts.</summary>
        public PlatformNameEnum PlatFormName { get { return PlatformNameEnum.SPP; } }
        public string PlatNameStr { get { return PlatFormName.ToString(); } }

        public void Init(Action<string> logout, Action<string> init, Action<string> quit, Action<string> switchAccount)
        {
            _logout = logout;
            _quit = quit;
            if (init != null) init("init success");
        }

        public void Login(Action<string> callback)
        {
            string uid = AllSdkPlatform.LocalUserId;
            var message = new Dictionary<string, object> {
                { "platUid", uid }, { "puid", uid }, { "Puname", AllSdkPlatform.LocalUserName },
                { "ptime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "sign", "local" },
                { "access_token", "local-token-" + uid } };
            if (callback != null) callback(JsonSerializer.Serialize(message));
        }

        /// <summary>The name to show for the signed-in user.</summary>
        public string LoginSuccess(string message)
        {
            using (var doc = JsonDocument.Parse(message))
            {
                JsonElement e;
                return doc.RootElement.TryGetProperty("Puname", out e) ? e.ToString() : string.Empty;
            }
        }

        public void Logout() { if (_logout != null) _logout("logout"); }

        public void QuitGame(bool showDialog) { if (_quit != null) _quit("quit"); }

        /// <summary>Not paid: there is no channel to pay through.</summary>
        public void Pay(string productId, string productName, string price, string count, string coinName, string rate,
            string roleId, string roleName, string roleLevel, string balance, string serverId, string orderId)
        {
            Console.WriteLine("anysdk: payment not made (stand-in answers unpaid)");
        }
    }
}
