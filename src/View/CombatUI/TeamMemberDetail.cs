/*
 * One row of a team roster: InitDetail fills name, guild, level and a sex-based head icon from a
 * UserVO, and sets up the kick button according to whether the local user leads the team. Kicking
 * asks for confirmation, sends the member's uid to the server, and removes the row once the server
 * replies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using LitJson;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.CombatUI{
    public class TeamMemberDetail : MonoBehaviour
    {
        public Text Name;
        public Text Society;
        public Text Level;
        public Image HeadIcon;
        public Button Kick;

        private UserVO mInfo;

        void Awake() {
            string path = ResourceManager.GetPath(false, true, "CombatUI/tichu");
            transform.Find("KickBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void InitDetail(UserVO info, int LeaderId) {
            mInfo = info;
            Name.text = info.name;
            // uid is a string compared as an int with the leader id, so it must be numeric or
            // int.Parse throws.
            if (int.Parse(info.uid) == LeaderId) {
                Name.text += "(队长)";
            }
            // Only an exactly empty guild name shows the placeholder text.
            Society.text = info.sociatyName == string.Empty ? "[暂无工会]" : "[" + info.sociatyName + "]";
            Level.text = string.Format("Lv.{0}", info.lv);

            string res = string.Empty;
            switch (info.sex) {
                case (int)SocietyConfig.Sex.MAN:
                    res = "icon/man_74";
                    break;
                case (int)SocietyConfig.Sex.WOMAN:
                    res = "icon/woman_74";
                    break;
                case (int)SocietyConfig.Sex.BARBARIAN:
                    res = "icon/barbarian_74";
                    break;
                // Any sex value outside the three known ones falls back to the man icon.
                default:
                    res = "icon/man_74";
                    break;
            }
            HeadIcon.overrideSprite = Resources.Load(res, typeof(Sprite)) as Sprite;
            // Non-leaders see a disabled, greyed kick button; the leader gets a working one on
            // every row except their own, which is hidden.
            if (LeaderId != int.Parse(UserModel.Instance.Uid)) {
                Kick.interactable = false;
                Kick.transform.FindChild("Image").GetComponent<Image>().color = Color.grey;
            }
            else {
                if (info.uid == UserModel.Instance.Uid) Kick.gameObject.SetActive(false);
                Kick.onClick.AddListener(KickBtn);
            }
        }

        private void KickBtn() {
            DialogSystem.Instance.ShowAffirmDialog("您确定要将[" + mInfo.name + "]踢出队伍吗？", "踢出队伍", () => {
                var wwwForm = new WWWForm();
                wwwForm.AddField("toId", mInfo.uid);
                HTTP.JsonAct("?act=Team.kick", wwwForm, (ret) => {
                    // The row is destroyed only in the reply callback, so the roster stays
                    // unchanged until the server answers.
                    Destroy(this.gameObject);
                }, true);
            });
        }
    }

}
