/*
 * Shows the society page: header fields, the notice, and a member list paged ten at a time with
 * one SocietyMember row per user. InitSocietyMember must run first. It resets to page 1, stores
 * the society and user list that every other method reads, draws the page, and wires the buttons.
 * Column clicks pick one of five sort keys or flip the order, and SortMember reorders the list and
 * redraws the page. Sign-in and notice edits post to the server and patch the local data in their
 * reply callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.View.Society
{
    using Config = Galletor.Hunter.Framework.Config.Config; // Config.HTTPROOT 取的是这个类，不是命名空间 Galletor.Hunter.Config
    public class SocietyMemberView : MonoBehaviour
    {
        public Text Info_NoticeText;
        public Button Info_AlterBtn;
        public GameObject Info_Column;
        public GameObject Info_MiddleGrid;
        public Text SocietyNameText;
        public Text ChairmanText;
        public Text LevelText;
        public Text MemberText;
        public ImgStrView BattleISV;

        public Button LeftBtn;
        public Button RightBtn;
        public Text PageText;

        SocietyVO _societyInfo;
        List<UserVO> _societyUsers;

        /// <summary>
        /// One flag per sortable column: level, name, power, contribution, office. Exactly one flag
        /// is set at a time, and office order is the starting key.
        /// </summary>
        List<bool> SortBool = new bool[] { false, false, false, false, true }.ToList();
        /// <summary>
        /// Reverses the chosen order after sorting. Clicking the active column again toggles it,
        /// and picking a new column clears it.
        /// </summary>
        private bool Inverted = false;
        /// <summary>
        /// Page number, starting at 1.
        /// </summary>
        private int _currentPage;

        public void InitSocietyMember(SocietyVO info, List<UserVO> list)
        {
            // The page resets to 1 on every init, so a refreshed list starts at the first page.
            _currentPage = 1;
            _societyInfo = info;
            _societyUsers = list;
            ShowSocietyInfo();
            BindBtn();
        }

        private void ShowSocietyInfo()
        {
            // The sign dialog appears when canSign is false, with SignBtn as its action.
            if (!UserModel.Instance.canSign)
            {
                DialogSystem.Instance.ShowSocietySignDlg(SignBtn);
            }

            // Only the leader or vice leader gets the notice edit button.
            if (_societyInfo.leader == int.Parse(UserModel.Instance.Uid) || _societyInfo.vice_leader == int.Parse(UserModel.Instance.Uid))
            {
                Info_AlterBtn.gameObject.SetActive(true);
            }
            else
            {
                Info_AlterBtn.gameObject.SetActive(false);
            }

            // An empty notice shows a localized placeholder instead.
            Info_NoticeText.text = _societyInfo.notice == string.Empty ? LanguageSystem.Instance.getText("SocietyMemberView", "no_notice") : _societyInfo.notice;
            SetSocietyInfo();
            SortMember();
        }

        private void SetSocietyInfo()
        {
            SocietyNameText.text = _societyInfo.name;
            ChairmanText.text = SocietyController.Instance.GetLeaderName();
            LevelText.text = string.Format("Lv.{0}", _societyInfo.level);
            // The member count is shown against a fixed figure of 100.
            MemberText.text = _societyUsers.Count + "/100";
            BattleISV.SetValue(SocietyController.Instance.GetAllBattleNum(), false);
        }

        private void ShowMember()
        {
            if (_currentPage == 1)
            {
                LeftBtn.gameObject.SetActive(false);
            }
            else
            {
                LeftBtn.gameObject.SetActive(true);
            }
            // The page count rounds up: 23 users gives 23 % 10 = 3, so 2 + 1 = 3 pages, while 20
            // gives exactly 2. An empty list gives 0 pages, shown as 1/0.
            int pageMax = (_societyUsers.Count % 10) == 0 ? _societyUsers.Count / 10 : (_societyUsers.Count / 10) + 1;
            if (_currentPage >= pageMax)
            {
                RightBtn.gameObject.SetActive(false);
            }
            else
            {
                RightBtn.gameObject.SetActive(true);
            }
            PageText.text = string.Format("{0}/{1}", _currentPage, pageMax);

            // Rows are rebuilt from scratch each time. Page 3 covers indexes 20 to 29 and stops
            // early at the end of the list.
            DisplayUtils.DestoryAllChildren(Info_MiddleGrid.transform);
            for (int i = (_currentPage - 1) * 10; i < _currentPage * 10; i++)
            {
                if (i >= _societyUsers.Count)
                    break;
                GameObject MemberDetailClone = DisplayUtils.CreateUiToParent("GUI/Society/MemberDetail", Info_MiddleGrid.transform);
                MemberDetailClone.GetComponent<SocietyMember>().ShowMember(_societyUsers[i], _societyInfo);
            }
        }

        /// <summary>
        /// Stays in range because ShowMember hides LeftBtn on page 1 and RightBtn on the last page.
        /// </summary>
        private void LeftBtnClick()
        {
            _currentPage--;
            ShowMember();
        }
        
        private void RightBtnClick()
        {
            _currentPage++;
            ShowMember();
        }

        private void SortMember()
        {
            // Each numeric sort subtracts the first user's value from the second's, so a larger
            // value sorts first (descending).
            if (SortBool[0]) //等级
            {
                _societyUsers.Sort((vo, Uservo) => (Uservo.lv - vo.lv));
            }
            else if (SortBool[1]) //玩家名
            {
                // Name order compares only the code of each name's first character, ascending.
                // List.Sort is not stable, so names sharing a first character have no fixed order.
                _societyUsers.Sort((vo, Uservo) => (vo.name[0] - Uservo.name[0]));
            }
            else if (SortBool[2]) //战力
            {
                _societyUsers.Sort((vo, Uservo) => (Uservo.MilitaryPower - vo.MilitaryPower));
            }
            else if (SortBool[3]) //军团贡献
            {
                _societyUsers.Sort((vo, Uservo) => (Uservo.contribution - vo.contribution));
            }
            else if (SortBool[4]) //官衔
            {
                // Office order builds a new list: the leader first, then the vice leader if found,
                // then the remaining users taken from the end backwards. The rest therefore come
                // in reverse of their current order, with deacons and elites not grouped.
                List<UserVO> tmpLst = new List<UserVO>();
                var leader = _societyUsers.Find((vo) => {
                    if (int.Parse(vo.uid) == _societyInfo.leader)
                        return true;
                    else
                        return false;
                });
                tmpLst.Add(leader);
                _societyUsers.Remove(leader);
                
                var viceLeader = _societyUsers.Find((vo) => {
                    if (int.Parse(vo.uid) == _societyInfo.vice_leader)
                        return true;
                    else
                        return false;
                });
                if (viceLeader != null)
                {
                    tmpLst.Add(viceLeader);
                    _societyUsers.Remove(viceLeader);
                }

                // Walks from the end so RemoveAt does not shift indexes still to be visited. Null
                // entries are skipped and stay in the old list.
                for (int i = _societyUsers.Count; i > 0; i--)
                {
                    if (_societyUsers[i - 1] == null)
                        continue;
                    tmpLst.Add(_societyUsers[i - 1]);
                    _societyUsers.RemoveAt(i - 1);
                }
                _societyUsers = tmpLst;
                
            }
            // Reversal applies to whichever key is active, e.g. clicking level twice puts the
            // lowest level first.
            if (Inverted)
            {
                _societyUsers.Reverse();
            }
            ShowMember();
        }

        private void SortClick(GameObject Go)
        {
            // Header child names are numbers. Child "3" maps to SortBool[2], the power column.
            int column = int.Parse(Go.name);
            if (SortBool[column - 1])
            {
                Inverted = !Inverted;
            }
            else
            {
                Inverted = false;
                for (int i = 0; i < SortBool.Count; i++)
                {
                    SortBool[i] = false;
                }
                SortBool[column - 1] = true;
            }
            SortMember();
        }

        private void SignBtn()
        {
            // Posts with no form. The reply adds 100 to the viewer's own contribution locally and
            // redraws the page without sorting again.
            HTTP.json(Config.HTTPROOT + "?act=Sociaty.sign", null, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyMemberView", "sign_success"));
                UserVO tempUser = _societyUsers.Find((vo) => {
                    if (vo.uid == UserModel.Instance.Uid)
                        return true;
                    else
                        return false;
                });
                tempUser.contribution += 100;
                ShowMember();
            });
        }
        /// <summary>
        /// Receives the entered text from the input dialog. The local notice changes only inside
        /// the success dialog's callback.
        /// </summary>
        private void ChangeNoticeBtn(string Notice)
        {
            WWWForm form = new WWWForm();
            form.AddField("notice", Notice);
            HTTP.json(Config.HTTPROOT + "?act=Sociaty.updateNotice", form, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("SocietyMemberView", "modify_success"), () =>
                {
                    _societyInfo.notice = Notice;
                    Info_NoticeText.text = _societyInfo.notice == string.Empty ? LanguageSystem.Instance.getText("SocietyMemberView", "no_notice") : _societyInfo.notice;
                });
            });
        }
        
        private void BindBtn()
        {
            Info_AlterBtn.onClick.RemoveAllListeners();
            Info_AlterBtn.onClick.AddListener(() =>
            {
                // Passes the current notice, a localized label and 30 to the input dialog, and
                // hands the entered text to ChangeNoticeBtn.
                DialogSystem.Instance.ShowInputDialog(_societyInfo.notice, LanguageSystem.Instance.getText("SocietyMemberView", "modify"), 30,ChangeNoticeBtn);
            });
            // Starts at child 1, so the first header column gets no sort handler. Assigning
            // onClick replaces any earlier handler, so repeated binds do not stack.
            for (int i = 1; i < Info_Column.transform.childCount; i++)
            {
                EventTriggerListener.Get(Info_Column.transform.GetChild(i).gameObject).onClick = SortClick;
            }

            LeftBtn.onClick.RemoveAllListeners();
            LeftBtn.onClick.AddListener(LeftBtnClick);
            RightBtn.onClick.RemoveAllListeners();
            RightBtn.onClick.AddListener(RightBtnClick);
        }

        void Awake()
        {
            transform.FindChild("Notice/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Society", "noticeTitle");
            transform.FindChild("SocietyInfo/Name/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Society", "society");
            transform.FindChild("SocietyInfo/ChairMan/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Society", "leader");
            transform.FindChild("SocietyInfo/Level/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Society", "column1");
            transform.FindChild("SocietyInfo/Member/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Society", "member");

            // Labels for header columns 0 to 5 come from keys column0 to column5. Key column1 is
            // also used for the level label above.
            for (int i = 0; i < 6; i++)
                transform.FindChild("MiddlePanel/column/" + i).GetComponent<Text>().text = LanguageSystem.Instance.getText("Society", "column" + i);
        }
    }
}
