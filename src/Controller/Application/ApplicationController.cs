/*
 * Post-login setup. init runs the upgrade check, tags the logger with the user id, and reports
 * sign-in to analytics unless the game name contains "TEST". initConfig sets up the chat client
 * with the user's id and name and connects it. It then closes the upgrade step and sets
 * FilterController's NeedCheckVersion to true.
 */
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Controller.Spp;
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Datas;

namespace Galletor.Hunter.Controller.Application
{
    /// <summary>
    /// 游戏应用层控制者
    /// </summary>
    public class ApplicationController : Singleton<ApplicationController>
    {
        public ApplicationController()
        { 
        }

        public void init()
        {
            UpgradeModel.Instance.check();

            MLogger.SetUid(Singleton<UserModel>.Instance.Uid);
            MLogger.Log("登陆游戏成功");

            // Example: a game name containing "TEST" skips the analytics sign-in.
            if (!UpgradeConfig.GameName.Contains("TEST"))
            {
                Umeng.GA.ProfileSignIn(Singleton<UserModel>.Instance.Uid, UpgradeConfig.PlatForm);
            }
         }

        public void initConfig()
        {
            updateProgress();
        }

        private void updateProgress()
        {
            ChatConfig chatConfig = new ChatConfig();
            chatConfig.HeartbeatInterval = 5;
            chatConfig.Host = Galletor.Hunter.Framework.Config.Config.CHATHOST;
            chatConfig.Nickname = Singleton<UserModel>.Instance.UserName;
            chatConfig.Port = Galletor.Hunter.Framework.Config.Config.CHATPORT;
            chatConfig.ServerKey = "serverkey";
            chatConfig.UserId = Singleton<UserModel>.Instance.Uid;

            ChatManager.Instance.Initialize(chatConfig);
            // Only success is logged. On a failed connect, the steps below still run.
            if (ChatManager.Instance.Connect())
            {
                MLogger.Log("聊天服务器登陆成功");
            }

            UpgradeModel.Instance.closeUpgrade();
            // Set after the chat setup whether or not Connect succeeded.
            // FilterController.Initialize resets it to false.
            FilterController.Instance.NeedCheckVersion = true;
        }
    }
}
