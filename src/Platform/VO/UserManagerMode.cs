namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// 平台枚举
    /// </summary>
    public enum UserManagerMode
    {
        /// <summary>
        /// UserCenter = 0 is the default value of this enum.
        /// </summary>
        UserCenter = 0, //用户中心
        RemendPassword = 1,    //密码找回
        NoView = 2,                  //没有界面
    }
}
