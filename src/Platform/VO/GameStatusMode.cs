namespace Galletor.Hunter.Platform.VO
{
	/// <summary>
	/// Game state.
	/// </summary>
    public enum GameStatusMode
    {
		/// <summary>
		/// The init success.
		/// </summary>
        InitSuccess,//初始化成功
		/// <summary>
		/// The login success.
		/// </summary>
        LoginSuccess,//登陆成功
		/// <summary>
		/// The create role success.
		/// </summary>
        CreateRoleSuccess,//创建角色成功
		/// <summary>
		/// The log out success.
		/// </summary>
        LogOutSuccess,//注销成功
		/// <summary>
		/// The user level up.
		/// </summary>
        UserLevelUp,//用户等级提升
        /// <summary>
        /// main ui show
        /// </summary>
        MainUIShow,
		/// <summary>
		/// The application pause.
		/// </summary>
        ApplicationPause,//游戏暂停
		/// <summary>
		/// The application resume.
		/// </summary>
        ApplicationResume,//游戏恢复
		/// <summary>
		/// The new leader end.
		/// </summary>
        NewLeaderEnd,

        /// <summary>
        /// 苹果用户登陆成功
        /// </summary>
        IFreeLogin,

        /// <summary>
        /// 苹果用户注册成功
        /// </summary>
        IFreeRegister,

        /// <summary>
        /// 用户上线
        /// </summary>
        NormalPlay,

        /// <summary>
        /// 苹果用户状态码 ，即查看他人时状态码
        /// </summary>
        ShowOtherUser,
    }
}
