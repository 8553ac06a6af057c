/*
 * Runs the chat screen and keeps its list of whisper partners. When a view is bound, its send
 * button is wired to OnSendBtn. OnSendBtn rejects blank text, a level below chatLimitLv, or a send
 * within chatInterval seconds of the last one, then routes the text to ChatManager by the view's
 * current channel. PrivateChat puts a partner at the head of the list and makes that same array
 * the view's whisper target, and the whisper send reads the uid from it. Voice playback is passed
 * to MicroPhoneController with the view's audio source.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.MainInterFace;
using T2PChat.Data;
using T2PChat.SimpleChat;

namespace Galletor.Hunter.Controller.MainInterface
{
    /// <summary>
    /// 主界面（聊天）
    /// </summary>
    public class MainInterfaceController : BasicSceneController<MainInterFaceView>
    {
        /// <summary>
        /// 聊天开放等级
        /// </summary>
        public int chatLimitLv = 0;

        /// <summary>
        /// 发言间隔（秒）
        /// </summary>
        public int chatInterval = 0;

        /// <summary>
        /// 私聊用户列表 { uid, name, 是否有未读 "1"/"0" }，最近的在前
        /// </summary>
        private readonly List<string[]> _privateChatUserList = new List<string[]>();

        /// <summary>
        /// -1 marks that nothing has been sent yet, because Time.time never goes below zero.
        /// OnSendBtn skips the interval check while this is negative and sets it only after a send
        /// goes through.
        /// </summary>
        private float _lastSendTime = -1;

        private static readonly MainInterfaceController mInstance = new MainInterfaceController();

        public static MainInterfaceController Instance
        {
            get { return mInstance; }
        }

        public List<string[]> PrivateChatUserList
        {
            get { return _privateChatUserList; }
        }

        public override void Show()
        {
            base.Show();
            // The three HUD flags are OR-ed into one state, so the player bar, top buttons and
            // bottom bar stay visible on this screen.
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
        }

        /// <summary>
        /// 加入私聊列表（已有的替换并提到最前）
        /// </summary>
        public void AddIntoPriList(string[] pri)
        {
            // Matching is by the uid in slot 0, so a partner is never listed twice. The old entry,
            // with its unread flag in slot 2, is dropped, and the passed array takes index 0.
            _privateChatUserList.RemoveAll(item => item[0] == pri[0]);
            _privateChatUserList.Insert(0, pri);
        }

        /// <summary>
        /// 与某人私聊
        /// </summary>
        public void PrivateChat(string uid, string name)
        {
            var pri = new string[] { uid, name, "0" };
            AddIntoPriList(pri);
            // The view holds the same array that sits in the list, so a later change to its slots
            // is seen in both places.
            View.CurChoosePri = pri;
        }

        /// <summary>
        /// 播放语音
        /// </summary>
        public void PlayVoice(string url, string fileName)
        {
            // Reading View creates a view when none is alive, because ControllerBase.View builds
            // one on demand.
            MicroPhoneController.Instance.PlayVoice(View._microPhone.AudioS, url, fileName);
        }

        protected override void OnBind(MainInterFaceView view)
        {
            base.OnBind(view);
            // OnUnbind removes this same method group, and equal delegates let RemoveListener find
            // it.
            view.Btn_Send.onClick.AddListener(OnSendBtn);
        }

        protected override void OnUnbind(MainInterFaceView view)
        {
            base.OnUnbind(view);
            view.Btn_Send.onClick.RemoveListener(OnSendBtn);
        }

        /// <summary>
        /// 发送聊天内容
        /// </summary>
        private void OnSendBtn()
        {
            string content = View.Input_Chat.text;
            // Whitespace-only text is rejected, but the text that is sent keeps its surrounding
            // spaces.
            if (string.IsNullOrEmpty(content) || content.Trim().Length == 0)
            {
                return;
            }
            if (Singleton<UserModel>.Instance.Level < chatLimitLv)
            {
                DialogSystem.Instance.ShowConfirmDialog("聊天功能Lv" + chatLimitLv + "开启！", null, null);
                return;
            }
            // Example: chatInterval 5, last send at 10.0 and now 12.3 gives 2.3 seconds elapsed,
            // so the message asks for CeilToInt(2.7) = 3 seconds. With chatInterval 0 this check
            // never blocks.
            if (_lastSendTime >= 0 && Time.time - _lastSendTime < chatInterval)
            {
                Singleton<TopMsgController>.Instance.showMsg("发言太快了，请" + Mathf.CeilToInt(chatInterval - (Time.time - _lastSendTime)) + "秒后再试");
                return;
            }

            switch (View.CurChannel)
            {
                case ChatChannel.World:
                    ChatManager.Instance.SendToWorld(content);
                    break;
                case ChatChannel.League:
                    // A SocietyId of 0 means no guild. This returns before the timestamp is set,
                    // so the failed attempt does not start the cooldown.
                    if (Singleton<UserModel>.Instance.SocietyId == 0)
                    {
                        Singleton<TopMsgController>.Instance.showMsg("还没有加入公会");
                        return;
                    }
                    ChatManager.Instance.SendToLeague(Singleton<UserModel>.Instance.SocietyId.ToString(), content);
                    break;
                case ChatChannel.Whisper:
                    if (View.CurChoosePri == null)
                    {
                        Singleton<TopMsgController>.Instance.showMsg("请选择私聊对象");
                        return;
                    }
                    ChatManager.Instance.SendToUser(View.CurChoosePri[0], content);
                    break;
                default:
                    Singleton<TopMsgController>.Instance.showMsg("该频道不能发言");
                    return;
            }
            // Only a send reaches this point; every early return above leaves the typed text in
            // the input.
            _lastSendTime = Time.time;
            View.Input_Chat.text = string.Empty;
        }
    }
}
