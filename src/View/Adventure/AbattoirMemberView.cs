/*
 * Drives one slot of the team panel, shown either as a member card or as an empty invite slot.
 * Awake loads localized sprites for the two invite buttons and the kick button. Init stores the
 * member and the leader id, then branches on a null member: empty slots go through SetEmptyBtns
 * and filled ones through SetMemberInfo. Both paths compare the current user's Uid from UserModel
 * with the leader id, so only the leader gets working invite buttons or a kick button.
 */
using UnityEngine;

using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Event;
using UI = UnityEngine.UI;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirMemberView : MonoBehaviour
    {
        public GameObject HasMemberGO;

        public GameObject AddMemberGO;

        public GameObject VIPGO;

        public UI.Text LevelText;

        public UI.Text NameText;

        public UI.Text RankText;

        public UI.Text ScoreText;

        public ImgStrView BattleISV;

        public GameObject LeaderIconGO;

        public UI.Button Btn_Kick;

        public UI.Button Btn_InviteFriend;

        public UI.Button Btn_InviteSociety;


        /// <summary>
        /// Null means the slot is empty. SetMemberInfo reads this field without a check, so it must
        /// only run after Init has been given a member.
        /// </summary>
        private AbattoirMemberVO _memberInfo;

        private long _leaderId;
        void Awake()
        {
            var tmp = transform;
            var path=ResourceManager.GetPath(false, true , "Adventure/Abattoir/zi_gonghuihaozhao");

            tmp.Find("AddMember/Btn_InviteSociety/Image").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);
             path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_yaoqinghaoyou") ;

            tmp.Find("AddMember/Btn_InviteFriend/Image").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);
            path=ResourceManager.GetPath(false, true, "CombatUI/tichu");
            tmp.Find("HasMember/KickBtn/Image").GetComponent<UI.Image>().sprite = Resources.Load<Sprite>(path);
        }
        public void Init(AbattoirMemberVO info,long id)
        {
            _memberInfo = info;
            _leaderId = id;
            if (info == null)
            {
                HasMemberGO.gameObject.SetActive(false);
                AddMemberGO.gameObject.SetActive(true);
                SetEmptyBtns();
            }
            else
            {
                HasMemberGO.gameObject.SetActive(true);
                AddMemberGO.gameObject.SetActive(false);
                SetMemberInfo();
            }
        }
        

        private void SetEmptyBtns()
        {
            HasMemberGO.gameObject.SetActive(false);
            AddMemberGO.gameObject.SetActive(true);

            // The leader test compares strings: the numeric leader id is formatted and matched
            // against the user's Uid text.
            if (Singleton<UserModel>.Instance.Uid == _leaderId.ToString())
            {
                Btn_InviteSociety.interactable = true;
                Btn_InviteSociety.GetComponent<UI.Image>().material = null;
                Btn_InviteSociety.transform.FindChild("Image").GetComponent<UI.Image>().material = null;
                // Listeners are cleared before new ones are added, so calling Init again on the
                // same slot leaves one handler per button instead of stacking them.
                Btn_InviteSociety.onClick.RemoveAllListeners();
                // The society invite sends 0 and the friend invite sends 1 to the same
                // SocietyTeamCall method.
                Btn_InviteSociety.onClick.AddListener(() => { Singleton<AbattoirModel>.Instance.SocietyTeamCall(0); });
                Btn_InviteFriend.interactable = true;
                Btn_InviteFriend.GetComponent<UI.Image>().material = null;
                Btn_InviteFriend.transform.FindChild("Image").GetComponent<UI.Image>().material = null;
                Btn_InviteFriend.onClick.RemoveAllListeners();
                Btn_InviteFriend.onClick.AddListener(() => { Singleton<AbattoirModel>.Instance.SocietyTeamCall(1); });
            }
            else
            {
                // Non-leaders get disabled buttons drawn with the grey material. Their old
                // listeners stay in place, but Unity does not click buttons that are not
                // interactable.
                Btn_InviteSociety.interactable = false;
                Material Greyma = Resources.Load<Material>("Materials/Grey Material");
                Btn_InviteSociety.GetComponent<UI.Image>().material = Greyma;
                Btn_InviteSociety.transform.FindChild("Image").GetComponent<UI.Image>().material = Greyma;
                Btn_InviteFriend.interactable = false;
                Btn_InviteFriend.GetComponent<UI.Image>().material = Greyma;
                Btn_InviteFriend.transform.FindChild("Image").GetComponent<UI.Image>().material = Greyma;
            }
        }

        public void SetMemberInfo()
        {
            LevelText.text = string.Format("LV{0}", _memberInfo.lv);
            NameText.text = _memberInfo.name;
            RankText.text = string.Format("第{0}名", _memberInfo.rank);
            ScoreText.text = _memberInfo.score.ToString();
            BattleISV.SetValue(_memberInfo.fightVal);
 
          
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
            // The VIP number is a child object named after the level, so viplv 4 turns on Num/4.
            VIPGO.transform.FindChild("Num/" + _memberInfo.viplv).gameObject.SetActive(true);

            // The leader's own card shows the leader icon. On any other card, the kick button
            // appears only when the viewer is the leader, and here the viewer's Uid is parsed as
            // an integer instead of being compared as a string.
            if (_memberInfo.uid == _leaderId) 
            {
                LeaderIconGO.gameObject.SetActive(true);
            }
            else if (_leaderId == int.Parse(Singleton<UserModel>.Instance.Uid)) 
            {
                Btn_Kick.gameObject.SetActive(true);
                //添加点击事件
                Btn_Kick.onClick.RemoveAllListeners();
                // The lambda reads _memberInfo when clicked, so it kicks whichever member the slot
                // holds at that moment.
                Btn_Kick.onClick.AddListener(() => { Singleton<AbattoirModel>.Instance.KickTeam(_memberInfo.uid); });
            }
        }
    }
}
