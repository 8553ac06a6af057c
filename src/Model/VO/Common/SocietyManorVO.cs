/*
 * Records for manor entries, for the teams entering them and for team members. Teams and members
 * turn their office number into a localized title.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class SocietyManorVO
    {
        public int sid;
        public string name;
        public string scene_id;
        public int lv;
        public int rew_exp;
        public int rew_gold;
        public string rew_item;
        public int x;
        public int y;
    }

    public class SocietyManorTeamVO
    {
        public long teamId;
        public int sid;
        public int sociatyId;
        public int fightVal;
        public long teamLeader;
        public string leaderName;
        public int[] members;
        public int haspasswd;
        public int office;
        public int leaderlv;
        public int score;
        public int rank;
        //成员信息
        public ManorMemberVO[] memberList;


        public string officeString
        {
            get
            {
                // Reads the SocietyMember language text for the key Lv plus (6 - office), so
                // office 1 gives Lv5 and office 5 gives Lv1.
                return Singleton<Framework.Language.LanguageSystem>.Instance.getText("SocietyMember", "Lv" + (6 - office));
            }
        }
    }

    public class ManorMemberVO
    {
        public long uid;
        public string name;
        public int lv;
        public int viplv;
        public int fightVal;
        public int office;

        public string officeString
        {
            get
            {
                // Same mapping as the team's officeString; for example, office 2 reads key Lv4.
                return Singleton<Framework.Language.LanguageSystem>.Instance.getText("SocietyMember", "Lv" + (6 - office));
            }
        }
    }
}
