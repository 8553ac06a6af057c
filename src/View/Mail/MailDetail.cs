/*
 * Shows one mail row. SetMail stores the mail, picks an icon by type, shows the title, a short
 * content preview and the date, and wires the button to open the detail dialog through
 * DialogSystem.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Mail;
using System;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Mail
{
    public class MailDetail : MonoBehaviour
    {

        public Image   IconImage;

        public Text    MailName;

        public Text    MailIntro;

        public Text    MailDate;

        public Button  GetBtn;

        public MailVo  MailInfo;

        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-chakan");
            this.transform.Find("GetBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void SetMail(MailVo info)
        {
            MailInfo = info;
            // Only types 1, 2 and 3 set an icon. Any other type keeps whatever overrideSprite the
            // row already has.
            switch (info.type)
            {
                case 1:
                    IconImage.overrideSprite = Resources.Load("icon/Mail/SystemIcon",typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconImage.overrideSprite = Resources.Load("icon/Mail/PVPIcon", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconImage.overrideSprite = Resources.Load("icon/Mail/ActivityIcon", typeof(Sprite)) as Sprite;
                    break;
                default:
                    break;         
            }
            MailName.text = info.title;
            if (info.content != null)
            {
                // The preview holds at most 20 characters: 35-character content shows its first
                // 20, and 12-character content shows all 12.
                MailIntro.text = info.content.Substring(0, info.content.Length > 20 ? 20 : info.content.Length);
            }
            else
            {
                MailIntro.text = string.Empty;
            }
            
            // ct is read as seconds after the Unix epoch, with the epoch converted to local time.
            // The result is printed in the current culture's short date format ("d").
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            DateTime date = startTime.AddSeconds(info.ct);
            MailDate.text = date.ToString("d");

            // A new event replaces onClick, so repeated SetMail calls leave only one listener,
            // bound to the latest MailInfo.
            var clickEvent = new Button.ButtonClickedEvent();
            clickEvent.AddListener(() => { GetMailBtn(); });
            GetBtn.onClick = clickEvent;
        }

        void GetMailBtn()
        {
            DialogSystem.Instance.ShowMailDetailDialog(MailInfo);
        }
    }
}
