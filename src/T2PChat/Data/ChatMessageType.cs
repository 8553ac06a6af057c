namespace T2PChat.Data
{
    /// <summary>
    /// Grouped by hundreds: 100s are chat, boss and league broadcasts; 200s are system-channel
    /// messages; 300s are SenceCopy and Abattoir; 400s are friends; 500s are Manor. 304 and 305
    /// have no member.
    /// </summary>
    public enum ChatMessageType
    {
        /// <summary>
        /// System is 100 here but 0 in ChatChannel, so the two enums cannot be cast into each
        /// other. No member is 0, so default(ChatMessageType) matches none.
        /// </summary>
        System = 100,         //系统消息

        /// <summary> 世界频道消息 </summary>
        Channel = 101,
        /// <summary> 系统 Boss生成公告 </summary>
        BossStartNotice = 102,
        /// <summary> 系统 Boss即将出现公告 </summary>
        BossComingNotice = 103,
        /// <summary> 系统 Boss剩余生命公告 </summary>
        BossHpNotice = 104,
        /// <summary> 恶魔击杀奖励公告 </summary>
        BossAwardNotice = 105,
		/// <summary> 自己联盟频道消息 </summary>
        LeagueChannelMessage = 106,
        /// <summary> 结束联盟战广播 </summary>
        LeagueBattleEnd = 107,
		/// <summary> 联盟战结束倒计时 </summary>
        CheckInLeagueBattleEnding = 108,
        /// <summary> 组队招募消息 </summary>
        Recruit = 109,
        /// <summary> 快速招募系统消息 </summary>
        FormTeam = 110,
        /// <summary> 更新队伍状态消息 </summary>
        TeamChange = 111,
        /// <summary> 喇叭消息</summary>
        BigHorn = 112,
        /// <summary> 语音消息</summary>
        UserVoice = 113,
        /// <summary> 红包开始- 保留 </summary>
        RedBagStart = 114,
        /// <summary> 结束红包广播 </summary>
        RedBagEnd = 115,

        /// <summary> 系统频道消息 </summary>
        LeagueChannelSystemMessage = 200,
        /// <summary> 系统频道消息 </summary>
        AllChannelSystemMessage = 201,
        /// <summary> 联盟战广播 </summary>
        LeagueBattleMessage = 202,

        /// <summary> 工会副本-邀请 </summary>
        SenceCopyInvite = 301,
        /// <summary> 工会副本-加入 </summary>
        SenceCopyJoin = 302,
        /// <summary> 工会副本-战群 </summary>
        SenceCopyFight = 303,

        /// <summary> 屠宰场-邀请 </summary>
        AbattoirInvite = 306,
        /// <summary> 屠宰场-加入 </summary>
        AbattoirJoin = 307,
        /// <summary> 屠宰场-离开 </summary>
        AbattoirExit = 308,
        /// <summary> 屠宰场 开始寻宝</summary>
        AbattoirStartFind = 309,
        /// <summary> 屠宰场 结束寻宝</summary>
        AbattoirEndFind = 310,
        /// <summary> 屠宰场 战斗</summary>
        AbattoirFight = 311,

        /// <summary> 好友请求 </summary>
        AddFriendMsg = 401,
        /// <summary> 好友通过请求 </summary>
        AddFriendSuccess = 402,

        /// <summary> 领地-邀请 </summary>
        ManorJoin = 501,
        /// <summary> 领地-离开 </summary>
        ManorExit = 502,
        /// <summary> 领地 开始寻宝</summary>
        ManorStartFind = 503,
        /// <summary> 领地 结束寻宝</summary>
        ManorEndFind = 504,
        /// <summary> 领地 战斗</summary>
        ManorFight = 505
    }
}
