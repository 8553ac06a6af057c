/*
 * Shows one member slot in a manor team. Awake loads the kick button sprite and the leader label
 * text. Init stores the member and the leader's uid, then SetMemberInfo fills the texts, the VIP
 * badge and the leader mark. The kick button appears only when the current user leads the team and
 * the row is not the leader. Kicking goes through a confirmation dialog before
 * SocietyManorModel.KickTeam is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Society
{
    public class ManorTeamMember : MonoBehaviour
    {
        public GameObject VIPGO;
        public Text LevelText;
        public Text NameText;
        public Text SociatyInfoText;
        public ImgStrView BattleISV;
        public GameObject LeaderIconGO;
        public Button Btn_Kick;

        private ManorMemberVO _memberInfo;
        private long _leaderId;

        /// <summary>
        /// Awake fixes the assets that do not depend on member data, so Init only has to fill
        /// per-member values.
        /// </summary>
        private void Awake()
        {
            Transform trans = transform;
            string kickPath = ResourceManager.GetPath(false, true, "CombatUI/tichu");
            trans.Find("KickBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(kickPath);
            LeaderIconGO.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "Leader");
        }

        public void Init(ManorMemberVO info, long leaderid)
        {
            _memberInfo = info;
            _leaderId = leaderid;
            SetMemberInfo();
        }

        /// <summary>
        /// This method is public, so it can be called again to refresh the row from the stored
        /// _memberInfo without a new Init.
        /// </summary>
        public void SetMemberInfo()
        {
            LevelText.text = string.Format("LV{0}", _memberInfo.lv);
            NameText.text = _memberInfo.name;
            BattleISV.SetValue(_memberInfo.fightVal, false, ImgStrView.PivotType.Left);
            // The society name comes from the current user's UserModel. The office string comes
            // from the member.
            SociatyInfoText.text = string.Format("[{0}]{1}", Singleton<UserModel>.Instance.SocietyName, _memberInfo.officeString);
            // Any VIP level above zero swaps the VIP child for the VIP2 child.
            if (_memberInfo.viplv > 0)
            {
                VIPGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VIPGO.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VIPGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VIPGO.transform.FindChild("VIP2").gameObject.SetActive(false);
            }
            // The digit shown is the child named after the VIP level, so level 3 activates
            // "Num/3". A matching child must exist for every level that can arrive, or FindChild
            // returns null.
            VIPGO.transform.FindChild("Num/" + _memberInfo.viplv).gameObject.SetActive(true);

            // The leader's own row gets the leader icon and never a kick button.
            if (_memberInfo.uid == _leaderId)
            {
                LeaderIconGO.gameObject.SetActive(true);
            }
            else if (_leaderId == int.Parse(Singleton<UserModel>.Instance.Uid))
            {
                // This branch runs only when the current user's uid, parsed from a string, equals
                // the leader id. So only the leader sees kick buttons, and only on other members'
                // rows.
                Btn_Kick.gameObject.SetActive(true);
                Btn_Kick.onClick.RemoveAllListeners();
                Btn_Kick.onClick.AddListener(() =>
                {
                    // The member's name is placed into the "kickTips" message. KickTeam runs only
                    // when the player confirms.
                    DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("SocietyManor", "kickTips", _memberInfo.name), Singleton<LanguageSystem>.Instance.getText("dialog","tip title"), () =>
                    {
                        Singleton<SocietyManorModel>.Instance.KickTeam(_memberInfo.uid);
                    },null,false);
                });
            }
        }
    }
}
