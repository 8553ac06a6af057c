/*
 * Shows the friend list. Init asks FriendModel for the list and RefreshFriendList rebuilds the
 * grid from the reply, adding one FriendDetail row for each entry. The search dialog's callback
 * runs the same fetch again, so the list reloads after searching.
 */
using LitJson;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Friends;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;


namespace Galletor.Hunter.View.Social
{
    /// <summary>
    /// 好友列表
    /// </summary>
    public class FriendsView :MonoView
    {
        public GameObject FriendGrid;//好友列表
        public Text FriendNumText;//好友数Text
        public Button SearchFriendBtn;//搜索好友



        /// <summary>
        /// Cached once when the component is constructed.
        /// </summary>
        FriendModel _friendModel = Singleton<FriendModel>.Instance;

        /// <summary>
        /// 初始化界面信息
        /// </summary>
        public void Init()
        {
            _friendModel.GetFriendList(RefreshFriendList);

            SearchFriendBtn.onClick.RemoveAllListeners();
            SearchFriendBtn.onClick.AddListener(ClickSearchBtn);
        }



        /// <summary>
        /// 刷新好友列表
        /// </summary>
        public void RefreshFriendList(List<LitJson.JsonData> friendList)
        {
            // The old rows are removed first, so each refresh shows exactly the entries passed in.
            DisplayUtils.DestoryAllChildren(FriendGrid.transform);

            // The count is green while under 50 and red at 50 or more, so 50 friends show a red
            // "50/50".
            string color = friendList.Count < 50 ? "#57F10B" : "#E41401";
            FriendNumText.text = string.Format("好友列表：<color={0}>{1}/50</color>", color, friendList.Count);
            for (int i = 0; i < friendList.Count; i++)
            {
                GameObject temp = DisplayUtils.CreateUiToParent("GUI/Social/FriendDetail", FriendGrid.transform);
                temp.GetComponent<FriendDetail>().InitInfo(friendList[i]);
            }
        }



        /// <summary>
        /// 点击搜索按钮
        /// </summary>
        void ClickSearchBtn()
        {
            DialogSystem.Instance.ShowSearchFriendDialog(() =>
            {
                _friendModel.GetFriendList(RefreshFriendList);
            });
        }


        protected override void Awake()
        {
            base.Awake();
            SearchFriendBtn.transform.FindChild("Text").GetComponent<Text>().text = Singleton<Framework.Language.LanguageSystem>.Instance.getText("social", "search friend");
        }
    }
}
