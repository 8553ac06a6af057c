/*
 * Fills one row of the society member list from a user record and the society's office arrays, and
 * turns a click on the row into an action menu. ShowMember must run first, because it stores the
 * user and society that ShowMemberInfo, KickUser, OfficeChange and changeOffice later read. Which
 * menu buttons are enabled depends on the viewer's own office compared with the row member's
 * office. The menu's choices lead to the profile, a promotion or demotion, a kick, or a friend
 * request. After an office change reply, the SocietyVO arrays are edited in place and the row is
 * redrawn by calling ShowMember again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Society
{
    public class SocietyMember : MonoBehaviour
    {
        /// <summary>
        /// Row member and the society it belongs to, both set by ShowMember; every click handler
        /// reads them, so none of them can work before ShowMember has run.
        /// </summary>
        private UserVO UserInfo;
        private SocietyVO SocietyInfo;

        /// <summary>
        /// Office titles ordered from highest to lowest: index 0 leader, 1 vice leader, 2 deacon, 3
        /// elite, 4 plain member. ShowMember and OfficeChange index it by that rank.
        /// </summary>
        private string[] officeList;
        /// <summary>
        /// Direction picked in the menu, 1 to raise and 2 to lower. OfficeChange stores it so that
        /// changeOffice can send it and apply it afterwards.
        /// </summary>
        private int tmpOfficeChange;

        private void Awake()
        {
            // Key Lv5 comes first, which puts the top office at index 0, matching the leader
            // branch in ShowMember.
            officeList = new string[]{
                LanguageSystem.Instance.getText("SocietyMember","Lv5"),
                LanguageSystem.Instance.getText("SocietyMember","Lv4"),
                LanguageSystem.Instance.getText("SocietyMember","Lv3"),
                LanguageSystem.Instance.getText("SocietyMember","Lv2"),
                LanguageSystem.Instance.getText("SocietyMember","Lv1")
            };
        }

        public void ShowMember(UserVO _user, SocietyVO _society)
        {
            // A null user leaves the row unchanged. The society is not checked, so a null
            // SocietyInfo fails at the office lookup below.
            if (_user == null)
                return;
            UserInfo = _user;
            SocietyInfo = _society;
            Transform Trans = transform;
            // Only a positive level swaps VIP for VIP2; a zero level leaves whatever state the
            // prefab already has.
            if (UserInfo.viplv > 0)
            {
                Trans.FindChild("VIP/VIP").gameObject.SetActive(false);
                Trans.FindChild("VIP/VIP2").gameObject.SetActive(true);
            }
            // The level number becomes part of the sprite path, e.g. viplv 3 loads icon/VipNum/3.
            Trans.FindChild("VIP/Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + UserInfo.viplv);
            Trans.FindChild("Level").GetComponent<Text>().text = string.Format("LV{0}", UserInfo.lv);
            Trans.FindChild("Name").GetComponent<Text>().text = UserInfo.name;
            Trans.FindChild("BattleNum").GetComponent<Text>().text = UserInfo.MilitaryPower.ToString();
            Trans.FindChild("ContruBute").GetComponent<Text>().text = UserInfo.contribution.ToString();
            // Office is decided in the order leader, vice leader, deacon list, elite list, then
            // plain member, and the first match wins. The string uid is parsed to int for each
            // comparison, e.g. uid "1024" with leader 1024 shows officeList[0] in orange.
            Color tmpColor;
            if (SocietyInfo.leader == int.Parse(UserInfo.uid))
            {
                Trans.FindChild("Post").GetComponent<Text>().text = officeList[0];
                tmpColor = new Color(1f, 0.5f, 0f);
            }
            else if (SocietyInfo.vice_leader == int.Parse(UserInfo.uid))
            {
                Trans.FindChild("Post").GetComponent<Text>().text = officeList[1];
                tmpColor = new Color(1f, 0f, 1f);
            }
            else if (SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
            {
                Trans.FindChild("Post").GetComponent<Text>().text = officeList[2];
                tmpColor = Color.white;
            }
            else if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
            {
                Trans.FindChild("Post").GetComponent<Text>().text = officeList[3];
                tmpColor = Color.white;
            }
            else
            {
                Trans.FindChild("Post").GetComponent<Text>().text = officeList[4];
                tmpColor = Color.white;
            }
            // One colour for all five texts: orange for the leader, magenta for the vice leader,
            // white for everyone else.
            Trans.FindChild("Post").GetComponent<Text>().color = tmpColor;
            Trans.FindChild("Level").GetComponent<Text>().color = tmpColor;
            Trans.FindChild("Name").GetComponent<Text>().color = tmpColor;
            Trans.FindChild("BattleNum").GetComponent<Text>().color = tmpColor;
            Trans.FindChild("ContruBute").GetComponent<Text>().color = tmpColor;

            // changeOffice calls ShowMember again on the same row, so old listeners are removed
            // first to keep a single click handler.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(ShowMemberInfo);
        }

        /// <summary>
        /// The viewer's office decides the menu. A leader, vice leader or deacon gets the managed
        /// menu with computed flags, and anyone else gets the plain menu with two handled choices.
        /// </summary>
        private void ShowMemberInfo()
        {
            AudioManager.Instance.PlayClick();
            // Viewer's own uid is parsed to long for the office comparisons below.
            long tmpID = long.Parse(UserModel.Instance.Uid);
            if (SocietyInfo.leader == tmpID || SocietyInfo.vice_leader == tmpID || SocietyInfo.deacon.Contains(tmpID))
            {
                // Clicking one's own row skips the menu and opens the profile directly.
                if (UserInfo.uid == UserModel.Instance.Uid)
                {
                    ViewUserInfo();
                }
                else
                {
                    Vector3 position = Input.mousePosition;
                    // Five flags handed to the menu. Entries 0 and 4 start on and entries 1 to 3
                    // start off; the rules below switch the middle ones.
                    bool[] canUse = { true, false, false, false, true };
                    // A leader, or a vice leader looking at anyone but the leader, gets flags 1 to
                    // 3. A vice leader then loses flag 1 when the target is a deacon.
                    if (SocietyInfo.leader == tmpID || (SocietyInfo.vice_leader == tmpID && int.Parse(UserInfo.uid) != SocietyInfo.leader))
                    {
                        canUse[1] = true;
                        canUse[2] = true;
                        canUse[3] = true;
                        if (SocietyInfo.leader != tmpID && SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
                        {
                            canUse[1] = false;
                        }
                    }
                    else if (SocietyInfo.deacon.Contains(tmpID))
                    {
                        // A deacon viewer gets flags 1 to 3 only for a target with no office, and
                        // flag 3 alone for an elite target. Leader, vice leader and deacon targets
                        // keep all three off.
                        if (SocietyInfo.leader != int.Parse(UserInfo.uid) && SocietyInfo.vice_leader != int.Parse(UserInfo.uid)
                            && !SocietyInfo.deacon.Contains((int.Parse(UserInfo.uid))) && !SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                        {
                            canUse[1] = true;
                            canUse[2] = true;
                            canUse[3] = true;
                        }
                        if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                        {
                            canUse[3] = true;
                        }
                    }
                    // Applied after the role rules for every managing viewer: flag 1 is off for a
                    // vice leader target. The match compares the id's string form.
                    if (UserInfo.uid == SocietyInfo.vice_leader.ToString())
                    {
                        canUse[1] = false;
                    }
                    // Flag 2 stays on only when the target is vice leader, deacon or elite.
                    if (SocietyInfo.vice_leader != int.Parse(UserInfo.uid) && !SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid))
                          && !SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                    {
                        canUse[2] = false;
                    }

                    // The menu opens at the mouse position. The callback receives the pressed
                    // button's name, and UpPost and LowPost become OfficeChange types 1 and 2.
                    DialogSystem.Instance.ShowSocietyMemberBtnList(position, canUse, (name) =>
                   {

                       switch (name)
                       {
                           case MemberBtnListDialog.ButtonName.ViewInfo:
                               ViewUserInfo();
                               break;
                           case MemberBtnListDialog.ButtonName.UpPost:
                               OfficeChange(1);
                               break;
                           case MemberBtnListDialog.ButtonName.LowPost:
                               OfficeChange(2);
                               break;
                           case MemberBtnListDialog.ButtonName.Kick:
                               KickUser();
                               break;
                           case MemberBtnListDialog.ButtonName.AddFriend:
                               AddFriend();
                               break;
                       }

                   }, null);
                }
            }
            else
            {
                // Here the flags go in the last argument and the second is null, the reverse of
                // the managed call, and only view and add-friend are handled.
                Vector3 position = Input.mousePosition;
                bool[] showButtons = { true, false, false, false, true };
                DialogSystem.Instance.ShowSocietyMemberBtnList(position, null, (name) =>
                {

                    switch (name)
                    {
                        case MemberBtnListDialog.ButtonName.ViewInfo:
                            ViewUserInfo();
                            break;
                        case MemberBtnListDialog.ButtonName.AddFriend:
                            AddFriend();
                            break;
                    }

                }, showButtons);
            }
        }
        
        /// <summary>
        /// Asks for confirmation with the member's name, then posts the uid to the kick action. In
        /// the reply, a notice is shown whose callback asks SocietyController to reload the
        /// society, instead of editing the local arrays.
        /// </summary>
        private void KickUser()
        {
            string str = LanguageSystem.Instance.getReplaceTxt("SocietyMember", "remove_confirm", UserInfo.name);
            DialogSystem.Instance.ShowAffirmDialog(str, LanguageSystem.Instance.getText("SocietyMember", "remove"), () =>
            {
                WWWForm form = new WWWForm();
                form.AddField("uid", UserInfo.uid);
                HTTP.JsonAct("?act=Sociaty.kick", form, (ret) =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getReplaceTxt("SocietyMember", "removed", UserInfo.name), () =>
                    {
                        SocietyController.Instance.GetSocietyInfo();
                    });
                });

            });
        }

        /// <summary>
        /// Opens this row member's profile, passing SocietyController.Instance.Init as the
        /// callback.
        /// </summary>
        private void ViewUserInfo()
        {
            AttributeController.Instance.ShowUser(UserInfo.uid, SocietyController.Instance.Init);
        }

        /// <summary>
        /// Works out the current and new titles for the confirm dialog from the target's office and
        /// the chosen direction, e.g. an elite member with type 1 goes from officeList[3] to
        /// officeList[2]. The vice leader case is matched only for lowering, to deacon. A plain
        /// member with type 2 matches nothing, so both titles stay empty. changeOffice is passed as
        /// the dialog callback and reads the tmpOfficeChange set here.
        /// </summary>
        private void OfficeChange(int type)
        {
            tmpOfficeChange = type;
            string str = string.Empty;
            string strnew = string.Empty;
            if (UserInfo.uid == SocietyInfo.vice_leader.ToString() && type == 2)
            {
                str = officeList[1];
                strnew = officeList[2];
            }
            else if (SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
            {
                str = officeList[2];
                if (type == 1)
                    strnew = officeList[1];
                else
                    strnew = officeList[3];
            }
            else if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
            {
                str = officeList[3];
                if (type == 1)
                    strnew = officeList[2];
                else
                    strnew = officeList[4];
            }
            else if (type == 1)
            {
                str = officeList[4];
                strnew = officeList[3];
            }
            DialogSystem.Instance.ShowSocietyOffice(UserInfo.name, str, strnew, changeOffice);
        }

        private void changeOffice()
        {
            // Sends the target id and direction. In the reply, the same office order as
            // OfficeChange decides how the local arrays change, so the row can be redrawn without
            // reloading the society.
            WWWForm form = new WWWForm();
            form.AddField("toId", UserInfo.uid);
            form.AddField("type", tmpOfficeChange);
            HTTP.JsonAct("?act=Sociaty.office", form, (ret) =>
            {
                // Lowering the vice leader clears vice_leader to 0 and appends the id to the
                // deacon array.
                if (UserInfo.uid == SocietyInfo.vice_leader.ToString() && tmpOfficeChange == 2)
                {
                    SocietyInfo.vice_leader = 0;
                    // Each array is copied to a list, changed, and written back as a new array.
                    var tmpDeacon = SocietyInfo.deacon.ToList();
                    tmpDeacon.Add(int.Parse(UserInfo.uid));
                    SocietyInfo.deacon = tmpDeacon.ToArray();
                }
                else if (SocietyInfo.deacon.Contains(int.Parse(UserInfo.uid)))
                {
                    // A deacon is removed from the deacon array first, then becomes vice leader on
                    // a raise or joins elite on a lower.
                    var tmpLst = SocietyInfo.deacon.ToList();
                    tmpLst.Remove(int.Parse(UserInfo.uid));
                    SocietyInfo.deacon = tmpLst.ToArray();
                    if (tmpOfficeChange == 1)
                    {
                        SocietyInfo.vice_leader = int.Parse(UserInfo.uid);
                    }
                    else
                    {
                        var tmpElite = SocietyInfo.elite.ToList();
                        tmpElite.Add(int.Parse(UserInfo.uid));
                        SocietyInfo.elite = tmpElite.ToArray();
                    }
                }
                else if (SocietyInfo.elite.Contains(int.Parse(UserInfo.uid)))
                {
                    // An elite member is removed from elite. On a raise it joins deacon; on a
                    // lower it is left in no array, which ShowMember shows as a plain member.
                    var tmpLst = SocietyInfo.elite.ToList();
                    tmpLst.Remove(int.Parse(UserInfo.uid));
                    SocietyInfo.elite = tmpLst.ToArray();
                    if (tmpOfficeChange == 1)
                    {
                        var tmpDeacon = SocietyInfo.deacon.ToList();
                        tmpDeacon.Add(int.Parse(UserInfo.uid));
                        SocietyInfo.deacon = tmpDeacon.ToArray();
                    }
                }
                else
                {
                    // A plain member changes only on a raise, joining elite.
                    if (tmpOfficeChange == 1)
                    {
                        var tmpElite = SocietyInfo.elite.ToList();
                        tmpElite.Add(int.Parse(UserInfo.uid));
                        SocietyInfo.elite = tmpElite.ToArray();
                    }
                }
                // Redraws this row from the updated arrays, which also rebinds its click handler.
                ShowMember(UserInfo, SocietyInfo);
            });
        }

        /// <summary>
        /// The string uid is parsed to int before being passed to FriendModel.
        /// </summary>
        private void AddFriend()
        {
            FriendModel.Instance.AddFriend(int.Parse(UserInfo.uid));
        }
    }
}
