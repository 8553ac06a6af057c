// Stand-in of Umeng analytics (Umeng.Analytics, Umeng.GA): every call is accepted and dropped.
namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { }
        public static void SetLogEnabled(bool enabled) { }
    }

    public class GA : Analytics
    {
        public static void ProfileSignIn(string userId, string provider) { }
        public static void StartLevel(string level) { }
        public static void FinishLevel(string level) { }
    }
}
