/*
 * Keeps the mail list and draws it into the mail view. Init and Show both request the list from
 * the server, and Show redraws once it arrives. GetMail claims one mail, applies any package
 * change, and replaces the list with the one the server returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Mail;

namespace Galletor.Hunter.Controller.Mail
{
    public class MailController : BasicSceneController<MailView>
    {
        private static readonly MailController mInstance = new MailController();

        public static MailController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Replaced wholesale by every server reply and never edited in place.
        /// </summary>
        private List<MailVo> _mailList = new List<MailVo>();

        /// <summary>
        /// 登录后：取邮件列表
        /// </summary>
        public void Init()
        {
            RequestMailList(null);
        }

        /// <summary>
        /// 打开邮件界面
        /// </summary>
        public override void Show()
        {
            View.Show();
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
            RequestMailList(ShowMailList);
        }

        /// <summary>
        /// 领取邮件附件
        /// </summary>
        public void GetMail(MailVo info)
        {
            WWWForm form = new WWWForm();
            form.AddField("mailId", info.id.ToString());
            HTTP.JsonAct(UrlConfig.MAIL_GET, form, ret =>
            {
                // packageChange is optional in the reply; when present, it updates the bag before
                // the list is redrawn.
                if (ret.data["packageChange"] != null)
                {
                    Singleton<PackageModel>.Instance.ModifyPackage(ret.data["packageChange"].GetType<PackageChangeVO>());
                }
                _mailList = ret.data["list"].GetType<MailVo[]>().ToList();
                // The stored list updates even while the view is closed, but a redraw happens only
                // while it is open.
                if (IsViewAlive)
                {
                    ShowMailList();
                }
            });
        }

        private void RequestMailList(System.Action callback)
        {
            // A null form sends the request without any fields.
            HTTP.JsonAct(UrlConfig.MAIL_LIST, null, ret =>
            {
                _mailList = ret.data["list"].GetType<MailVo[]>().ToList();
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void ShowMailList()
        {
            // Rebuilds every row from scratch, one MailDetail prefab per mail. The count label
            // shows the list length, so with no mail it reads 0.
            DisplayUtils.DestoryAllChildren(View.GridPanel.transform);
            for (int i = 0; i < _mailList.Count; i++)
            {
                GameObject go = DisplayUtils.CreateUiToParent("GUI/Mail/MailDetail", View.GridPanel.transform);
                go.GetComponent<MailDetail>().SetMail(_mailList[i]);
            }
            View.MailNum.text = _mailList.Count.ToString();
        }
    }
}
