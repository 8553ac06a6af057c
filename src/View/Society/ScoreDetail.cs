/*
 * A manor team row shows rank, leader line and score, and expands on click to list the other
 * members. Init stores the team data and guild name, fills the row and rebinds the click. Click
 * toggles the row. Collapsed, it shows a tip. Expanded, it fetches team details from
 * SocietyManorModel and tweens the LayoutElement height before filling the member text.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.VO.Common;
using DG.Tweening;
using Galletor.Hunter.Model.Society;
namespace Galletor.Hunter.View.Society
{
    public class ScoreDetail : MonoBehaviour
    {
        public GameObject RankGO;
        public Text RankText;
        public Text LeaderText;
        public Text ScoreText;
        public GameObject TipsText;
        public Text MemberText;

        private bool isShowDetail;
        private SocietyManorTeamVO info;
        private string SocietyName;
        /// <summary>
        /// Collapsed preferred height. The expanded height adds 22.5 for each member beyond the
        /// first.
        /// </summary>
        private int minSize = 80;
        public void Init(SocietyManorTeamVO info, string SocietyName)
        {
            isShowDetail = false;
            this.info = info;
            this.SocietyName = SocietyName;
            TipsText.GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "clickToShowMember");
            ShowInfo();
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(Click);
        }
        private void ShowInfo()
        {
            // Resets the first four children of RankGO before the one for this rank is chosen.
            for (int i = 0; i < 4; i++)
            {
                RankGO.transform.GetChild(i).gameObject.SetActive(false);
            }
            // Ranks above 3 are written as a number. Ranks 1 to 3 show the RankGO child whose name
            // is the rank number, so those children must be named "1", "2" and "3".
            if (info.rank > 3)
            {
                RankText.gameObject.SetActive(true);
                RankText.text = info.rank.ToString();
            }
            else {
                RankGO.transform.FindChild(info.rank.ToString()).gameObject.SetActive(true);
            }
            LeaderText.text = string.Format("<color=#57F10B>LV{0}</color> {1} <color=#E30BFD>[{2}]{3}</color>{4}", info.leaderlv, info.leaderName, SocietyName, info.officeString, Singleton<LanguageSystem>.Instance.getText("SocietyManor", "sTeam"));
            ScoreText.text = Singleton<LanguageSystem>.Instance.getText("SocietyManor", "teamScore") + ":" + info.score;
        }
        private void Click()
        {
            isShowDetail = !isShowDetail;
            TipsText.gameObject.SetActive(!isShowDetail);
            MemberText.gameObject.SetActive(isShowDetail);
            if (isShowDetail)
            {
                Singleton<SocietyManorModel>.Instance.GetManorTeamDetail(info.teamId, (SocietyManorTeamVO teaminfo) =>
                {
                    // For 5 members the target height is 80 + 4 × 22.5 = 170, since the leader is
                    // left out of the list. The member text is filled only after the 0.1-second
                    // tween ends.
                    GetComponent<LayoutElement>().DOPreferredSize(new Vector2(GetComponent<LayoutElement>().preferredWidth, minSize + (teaminfo.memberList.Length - 1) * 22.5f), 0.1f).OnComplete(() =>
                    {
                        // Re-applies the current toggle state, since a second click may have
                        // collapsed the row while the request or tween was pending.
                        MemberText.gameObject.SetActive(isShowDetail);
                        string format = "<color=#57F10B>LV{0}</color> {1} <color=#E30BFD>[{2}]{3}</color>";
                        string txt = string.Empty;

                        foreach (ManorMemberVO member in teaminfo.memberList)
                        {
                            if (member.uid == info.teamLeader)
                            {
                                continue;
                            }
                            txt = txt + string.Format(format, member.lv, member.name, SocietyName, member.officeString) + "\n";
                        }
                        // Drops the newline after the last member.
                        if (txt.Length > 0)
                        {
                            txt = txt.Substring(0, txt.Length - 1);
                        }
                        MemberText.text = txt;
                    });
                });
            }
            else
            {
                // Collapsing only tweens back to the minimum height. MemberText has already been
                // hidden above.
                GetComponent<LayoutElement>().DOPreferredSize(new Vector2(GetComponent<LayoutElement>().preferredWidth, minSize), 0.1f);
            }
        }
    }
}
