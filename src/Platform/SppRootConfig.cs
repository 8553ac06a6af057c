/*
 * Resolves the SPP server base URL. An environment variable wins on every call; otherwise a value
 * chosen once from UpgradeConfig.GameName is cached in SPPROOT.
 */
using Galletor.Hunter.Framework.Config;
namespace Galletor.Hunter.Platform
{
    internal class SppRootConfig
    {
        private static string SPPROOT = null;

        public static string SPPURLROOT
        {
            get
            {
                string local = System.Environment.GetEnvironmentVariable("HUNTER_SPP_ROOT"); // 本机上的替身服务器（stubs/GameServer）
                // Checked before the cache, so setting it later still takes effect.
                if (!string.IsNullOrEmpty(local)) { return local; }
                if (SPPROOT != null)
                {
                    return SPPROOT;
                }
                // An unlisted GameName sets nothing and returns null. Because the cache stays
                // null, the lookup runs again on the next access.
                switch (UpgradeConfig.GameName)
                {
                    //手机动态列表地址
                    case "M6_TEST":
                        SPPROOT = "http://192.168.0.163/m6/spp/web_app/";
                        break;
                    case "M6_TEST_OUTER":
                        SPPROOT = "http://203.0.113.10/spp/web_app/";
                        break;
                    case "M6_OUTER":
                        SPPROOT = "http://spp.m6.example/";
                        break;
                    case "M6_OUTER_ANDROID":
                        SPPROOT = "http://203.0.113.10/spp/web_app/";
                        break;
                    case "M6_ANDROID_OUTER":
                        SPPROOT = "http://203.0.113.11/spp/web_app/";
                        break;
                    case "M6_ANDROID_OUTER_TENCENT":
                        SPPROOT = "http://203.0.113.10/spp/web_app/";
                        break;
                    case "M6_ANDROID_OUTER_TEST":
                        SPPROOT = "http://203.0.113.12/spp/web_app/";
                        break;
                }

                return SPPROOT;
            }
        }
    }
}
