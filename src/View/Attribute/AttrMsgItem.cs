/*
 * Displays one chat message as a list row. SetData strips an optional leading "~" from the message
 * content and parses it as JSON into NormalChatData, then calls updateView. updateView fills in
 * the name and society tag, the gender avatar, the VIP head icon and level, and then shows either
 * text or a voice button. A row destroys its own GameObject when the embedded sender does not
 * match the message's sender. The exception is when the sender id starts with "php". A row also
 * destroys itself when a voice payload has no Address.
 */
using LitJson;
using System;
using T2PChat.Data;
using T2PChat.SimpleChat;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.MainInterFace;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.Attribute
{
    public class AttrMsgItem : MonoBehaviour
    {
        #region Field
        public Text Txt_Name;
        public Text Txt_Content;
        public Button Btn_Voice;
        public Image Image_Photo;
        public Image Image_PhotoIcon;
        public ImgStrView ISV_Vip;
        /// <summary>
        /// Text rows are the content rect's height plus 40, e.g. 60 gives 100; voice rows are a
        /// fixed 70. It uses the same text-or-voice test as updateView and needs SetData to have
        /// run.
        /// </summary>
        public float itemHeight
        {
            get
            {
                if (_data.Type != ChatMessageType.UserVoice
                    && ChatUserData.Type != 2)
                {
                    var textH = Txt_Content.GetComponent<RectTransform>().rect.height;
                    return textH + 40;
                }
                return 70;
            }
        }

        private ChatMessage _data;
        /// <summary>
        /// Payload parsed from the message content; holds the sender's identity, appearance, VIP
        /// level and the real content.
        /// </summary>
        private NormalChatData ChatUserData;
        private string _voiceUrl;
        private string _voiceFilename;
        #endregion
        #region Public API
        /// <summary>
        /// Any exception from parsing or from updateView is caught and the raw content is logged.
        /// The row may then be left partly filled.
        /// </summary>
        public void SetData(ChatMessage data)
        {
            _data = data;
            try
            {
                string con = _data.Content;
                if (con.StartsWith("~"))
                {
                    con = con.Substring(1);
                }

                ChatUserData = JsonMapper.ToObject<NormalChatData>(con);
                //显示个性信息
                updateView();
            }
            catch (Exception)
            {
                MLogger.LogError(_data.Content);
            }
        }
        #endregion
        #region Properites
        private void updateView()
        {
            if (_data == null)
            {
                return;
            }
            // The payload's UID must equal the sender id and its name must contain the sender
            // name. Otherwise the row is removed, unless the sender id starts with "php".
            if (ChatUserData.UID != _data.SenderId || !ChatUserData.UName.Contains(_data.SenderName))
            {
                if (!_data.SenderId.StartsWith("php"))
                {
                    Destroy(gameObject);
                    return;
                }
            }
            Txt_Name.text = ChatUserData.UName;
            // The society tag is appended only for a nonzero SocietyID.
            if (ChatUserData.SocietyID != 0)
            {
                Txt_Name.text += "<color=fuchsia>[" + ChatUserData.SocietyName + "]</color>";
            }

            string resoName = string.Empty;
            // Any unknown sex value falls back to the man avatar.
            switch (ChatUserData.Sex)
            {
                case (int)SocietyConfig.Sex.MAN:
                    resoName = "icon/man_74";

                    break;
                case (int)SocietyConfig.Sex.WOMAN:
                    resoName = "icon/woman_74";

                    break;
                case (int)SocietyConfig.Sex.BARBARIAN:
                    resoName = "icon/barbarian_74";

                    break;
                default:
                    resoName = "icon/man_74";

                    break;
            }

            Image_Photo.overrideSprite = Resources.Load(resoName, typeof(Sprite)) as Sprite;

            // Listeners are cleared first so calling SetData again on the same row does not stack
            // click handlers.
            if (Image_PhotoIcon.GetComponent<Button>() != null)
            {
                Image_PhotoIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                Image_PhotoIcon.GetComponent<Button>().onClick.AddListener(ClickHead);
            }

            // VIP level 0 uses head icon "1"; level 3 loads icon/headIcon/3.
            string r_str = ChatUserData.VipLv == 0 ? "1" : ChatUserData.VipLv.ToString();
            Image_PhotoIcon.overrideSprite = Resources.Load<Sprite>("icon/headIcon/" + r_str);

            ISV_Vip.SetValue(ChatUserData.VipLv, false, ImgStrView.PivotType.Left);

            // A payload Type of 2 is treated as voice even when the message type is not UserVoice.
            if (_data.Type != ChatMessageType.UserVoice
                && ChatUserData.Type != 2)
            {
                string con = ChatUserData.Content;

                Txt_Content.text = con;
                Txt_Content.gameObject.SetActive(true);
                Btn_Voice.gameObject.SetActive(false);
            }
            else
            {
                Txt_Content.gameObject.SetActive(false);
                Btn_Voice.gameObject.SetActive(true);

                // For voice, Content is itself a JSON string carrying Address, FileName and
                // Length.
                JsonData jsonDataTemp = JsonParse.decode(ChatUserData.Content);
                JsonData addressData = jsonDataTemp["Address"];
                if (addressData == null || !addressData.IsString || string.IsNullOrEmpty(addressData.GetType<string>()))
                {
                    Destroy(gameObject);
                    return;
                }
                _voiceUrl = jsonDataTemp["Address"].GetType<string>();
                _voiceFilename = jsonDataTemp["FileName"].GetType<string>();
                // Length is shown followed by a double-quote character.
                Btn_Voice.transform.FindChild("Text").GetComponent<Text>().text = jsonDataTemp["Length"] + "\"";
                Btn_Voice.onClick.RemoveAllListeners();
                Btn_Voice.onClick.AddListener(ClickVoiceMsg);
            }
        }
        #endregion

        #region 私有方法
        private void ClickHead()
        {
            var mousePosition = Input.mousePosition;
            // Five flags passed to ShowSocietyMemberBtnList; only the first and last are set.
            var showBtnTypeList = new bool[]{
                true, false, false, false, true
            };
            DialogSystem.Instance.ShowSocietyMemberBtnList(
                mousePosition, null, (name) =>
                {
                    switch (name)
                    {
                        case MemberBtnListDialog.ButtonName.ViewInfo:
                            AttributeController.Instance.ShowUser(ChatUserData.UID, MainInterfaceController.Instance.Show);
                            break;
                        case MemberBtnListDialog.ButtonName.AddFriend:
                            // UID is parsed with int.Parse here, so adding a friend needs a
                            // numeric UID.
                            FriendModel.Instance.AddFriend(int.Parse(ChatUserData.UID));
                            break;
                    }
                }, showBtnTypeList);
        }

        private void ClickVoiceMsg()
        {
            // Plays the voice using the URL and file name stored by updateView.
            MainInterfaceController.Instance.PlayVoice(_voiceUrl, _voiceFilename);
        }
        #endregion
    }
}
