using System;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Model.VO;

namespace Galletor.Hunter.Model.Login
{
    /// <summary>
    /// 登录数据：服务器列表、当前选择的服务器、平台用户信息
    /// </summary>
    public class LoginModel
    {
        private static readonly LoginModel mInstance = new LoginModel();

        private SppServerItem mCurrentServer;

        /// <summary>
        /// 当前服务器变化
        /// </summary>
        public event Action CurrentServerChanged;

        public static LoginModel Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 首服务器列表（Index.main）
        /// </summary>
        public SppIndex Index { get; private set; }

        /// <summary>
        /// 平台用户信息（登录后）
        /// </summary>
        public SppPuinfo Puinfo { get; set; }

        public SppServerItem CurrentServer
        {
            get { return mCurrentServer; }
            set
            {
                mCurrentServer = value;
                if (CurrentServerChanged != null)
                    CurrentServerChanged();
            }
        }

        /// <summary>
        /// 设置服务器列表，选中上次登录的服务器，否则默认服务器
        /// </summary>
        public void SetIndex(SppIndex index)
        {
            // Index is set first because FindServer reads it.
            Index = index;
            // Fallback order: locally saved last server, server-reported last login, default id,
            // default server object, then the first listed. The result can still be null, and
            // CurrentServerChanged fires either way.
            SppServerItem server = FindServer(SystemSettingModel.Instance.lastServer);
            if (server == null) server = FindServer(index.lastLoginServerId);
            if (server == null) server = FindServer(index.defaultServerId);
            if (server == null) server = index.defaultServer;
            if (server == null && index.serverList != null && index.serverList.Length > 0) server = index.serverList[0];
            CurrentServer = server;
        }

        public SppServerItem FindServer(int serverId)
        {
            if (Index == null || Index.serverList == null)
                return null;
            // Null when no list is loaded or no id matches.
            return Array.Find(Index.serverList, s => s.serverId == serverId);
        }
    }
}
