/*
 * Record of one artifact level with its costs, success chance, stat bonuses and a derived power
 * score.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ArtifactVO
    {
        public int sid;
        public int type;
        public int next_id;
        public int level;
        public string name;
        public int model;
        public string title;
        public int diamond;
        public int schedule_min;
        public int schedule_max;
        public int chance;
        public int item_id;
        public int item2_id;
        public int item_num;
        public int cop_num;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int skill_id;

        public ArtifactVO() { }

        public int MilitaryPower
        {
            get
            {
                // Uses the same weights as GodHeadInfo.MilitaryPower but computes in double and
                // truncates with the int cast. Example: hp 100 and attack 4 give 30 + 60 = 90.
                double f = hp * 0.3 + mp * 1 + attack * 15 + armor * 15 + hit * 1 + dodge * 10 + crit * 2 + uncrit * 1;
                return (int)f;
            }
        }
    }
}
