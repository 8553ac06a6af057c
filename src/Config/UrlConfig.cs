/*
 * Query strings that select a game-server action through the act parameter. LoginController and
 * MailController pass them to HTTP.JsonAct, and LoginController points HTTPROOT at the chosen
 * server before its first call.
 */
namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 游戏服接口（加在 Config.HTTPROOT 之后）
    /// </summary>
    public static class UrlConfig
    {
        public const string USER_INITGAME = "?act=User.initGame";
        public const string SHOW_USER_INFO = "?act=User.showUserInfo";
        public const string PACKAGE_GET = "?act=Package.getBag";
        public const string PACKAGE_SELLITEM = "?act=Package.sellItem";
        public const string AdvanceInBag = "?act=Artifact.advanceInBag";
        public const string ARTIFACT_DIAMOND = "?act=Artifact.advanceByDiamond";
        public const string MAIL_LIST = "?act=Mail.getMailList";
        public const string MAIL_GET = "?act=Mail.getMail";
    }
}
