using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;

namespace Galletor.Hunter.Model.Friends
{
    /// <summary>
    /// 好友：列表、申请、同意/拒绝（申请经聊天服务器送达对方）、删除
    /// </summary>
    public class FriendModel : Singleton<FriendModel>, IModel
    {
        /// <summary>
        /// 取好友列表
        /// </summary>
        public void GetFriendList(Action<List<JsonData>> callback)
        {
            // The callback may be null. The list is passed on as raw JSON entries.
            HTTP.JsonAct("?act=Friend.getFriendList", null, ret =>
            {
                if (callback != null)
                {
                    callback(ret.data["list"].asList());
                }
            });
        }

        /// <summary>
        /// 申请加为好友
        /// </summary>
        public void AddFriend(int uid)
        {
            WWWForm form = new WWWForm();
            // This request sends the id as an int; agree, refuse and delete send a long as text.
            form.AddField("fuid", uid);
            HTTP.JsonAct("?act=Friend.addFriend", form, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog("好友申请已发送");
            });
        }

        /// <summary>
        /// 同意对方的好友申请
        /// </summary>
        public void AgreeAddFriend(long uid)
        {
            WWWForm form = new WWWForm();
            form.AddField("fuid", uid.ToString());
            // The response is ignored and nothing local changes on agree.
            HTTP.JsonAct("?act=Friend.agree", form, ret => { });
        }

        /// <summary>
        /// 拒绝对方的好友申请
        /// </summary>
        public void RefuseAddFriend(long uid)
        {
            WWWForm form = new WWWForm();
            form.AddField("fuid", uid.ToString());
            // The response is ignored and nothing local changes on refuse.
            HTTP.JsonAct("?act=Friend.refuse", form, ret => { });
        }

        /// <summary>
        /// 删除好友
        /// </summary>
        public void DelFriend(long uid, Action callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("fuid", uid.ToString());
            // The callback runs only after the server replies; no local list is touched here.
            HTTP.JsonAct("?act=Friend.delFriend", form, ret =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
