/*
 * Shows one manor team as a clickable list entry. It displays the leader's level and name, a
 * society line, the team's power and member count. Clicking the entry hands the team VO to the
 * callback given to Init.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Society
{
    public class ManorTeamItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Power;
        public Text Txt_Num;
        public Text Txt_Click;
        public Text Txt_SocietyName;

        private SocietyManorTeamVO _info;
        private System.Action<SocietyManorTeamVO> onClick;


        public void Init(SocietyManorTeamVO team, System.Action<SocietyManorTeamVO> callback)
        {
            _info = team;
            Txt_Name.text = string.Format("<color=#57F10B>Lv.{0}</color> {1}", _info.leaderlv, _info.leaderName);
            // The society shown is the current user's society from UserModel, not a field of the
            // team.
            Txt_SocietyName.text = string.Format("[{0}]{1}", Singleton<UserModel>.Instance.SocietyName, _info.officeString);

            Txt_Power.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("SenceCopyTeamItem", "Txt_Power", _info.fightVal);
            // The member count is shown against a fixed 5, so three members display "(3/5)".
            Txt_Num.text = string.Format("({0}/5)", _info.members.Length);
            Txt_Click.text = Singleton<LanguageSystem>.Instance.getText("SenceCopyTeamItem", "Txt_Click");
            onClick = callback;
            // The Button lives on this same object. Its listeners are cleared first, so a reused
            // entry keeps only one handler.
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The lambda reads the _info and onClick fields when clicked, so a click always
                // uses the values from the latest Init.
                onClick(_info);
            });
        }
    }
}
