/*
 * Fills one friend row from a JsonData record. InitInfo stores the record, binds the two buttons,
 * then writes the VIP badge, name, level, power and last-login date into the UI. The delete and
 * chat handlers read that stored record later, so InitInfo must run before either button is
 * clicked. Delete asks for confirmation before calling FriendModel. Chat shows the main interface
 * and opens a private chat using the friend's uid and name.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Manager;



namespace Galletor.Hunter.View.Social
{
    /// <summary>
    /// 好友Item信息
    /// </summary>
    public class FriendDetail : MonoBehaviour
    {
        public GameObject VIPGO;//VIP图标
        public Text LevelText; // 等级文本组件
        public Text NameText; // 名称文本
        public Text BattleText;//战力
        public Text LastLoginText;//离线时间
        public Button DeleteButton; // 删除按钮
        public Button PrivateChatButton; // 私聊按钮 



        private JsonData _friendInfo;

        /// <summary>
        /// Puts the localized text sprites on the delete and chat button images, using paths built
        /// by ResourceManager.
        /// </summary>
        void Awake()
        {
           string path= ResourceManager.GetPath(false,true,"Common/WenZi/zi-shanchu");
           transform.Find("Btn_Delete/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

           path = ResourceManager.GetPath(false,true,"Common/WenZi/zi-siliao");
           transform.Find("Btn_Chat/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }


        /// <summary>
        /// 初始化好友信息
        /// </summary>
        /// <param name="info"></param>
        public void InitInfo(JsonData info)
        {
            _friendInfo = info;
            BindBtn();

            // A VIP level above zero shows VIP2 and hides VIP. Zero or below does the reverse.
            // Both badges are set on every call, so exactly one is left active.
            if((int)info["viplv"] > 0)
            {
                VIPGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VIPGO.transform.FindChild("VIP2").gameObject.SetActive(true);          
            }
            else
            {
                VIPGO.transform.FindChild("VIP2").gameObject.SetActive(false);
                VIPGO.transform.FindChild("VIP").gameObject.SetActive(true);
            }

            // The digit sprite is picked by the VIP level. For example, viplv 3 loads
            // icon/VipNum/3.
            VIPGO.transform.FindChild("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/"+info["viplv"]);

            NameText.text = info["name"].GetType<string>();
            LevelText.text = string.Format("Lv{0}", info["lv"]);
            BattleText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("FriendDetail", "BattleText",info["fightVal"]);


            // The Unix epoch is converted to local time, so the resulting date is the local
            // calendar day.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros turns seconds into 100-nanosecond ticks. For example, a
            // loginct of 2 becomes 20000000 ticks, which is 2 seconds.
            Int64 loginTicks = Int64.Parse(string.Concat(info["loginct"],"0000000"));
            TimeSpan toNow = new TimeSpan(loginTicks);
            DateTime targetDt = start.Add(toNow);
            LastLoginText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("FriendDetail", "LastLoginText", targetDt.Year,targetDt.Month,targetDt.Day);
            
        }


        /// <summary>
        /// 绑定操作
        /// </summary>
        void BindBtn()
        {
            // Clearing the listeners first keeps a single handler per button even if InitInfo runs
            // again.
            DeleteButton.onClick.RemoveAllListeners();
            DeleteButton.onClick.AddListener(DelFriend);

            PrivateChatButton.onClick.RemoveAllListeners();
            PrivateChatButton.onClick.AddListener(PrivateChat);
        }


        /// <summary>
        /// 删除好友
        /// </summary>
        void DelFriend()
        {
            string delStr = Singleton<LanguageSystem>.Instance.getReplaceTxt("FriendDetail", "DelFriend", _friendInfo["lv"], _friendInfo["name"].GetType<string>());
            // The delete request is sent only from the confirm callback.
            DialogSystem.Instance.ShowAffirmDialog(delStr, Singleton<LanguageSystem>.Instance.getText("FriendDetail", "Tip"),
                () =>
                {
                    Singleton<FriendModel>.Instance.DelFriend((long)_friendInfo["uid"], () =>
                    {

                    });
                }, null, false);
        }


        /// <summary>
        /// 私聊
        /// </summary>
        void PrivateChat()
        {
            MainInterfaceController.Instance.Show();
            MainInterfaceController.Instance.PrivateChat(_friendInfo["uid"].GetType<string>(), _friendInfo["name"].GetType<string>());
        }
    }
}
