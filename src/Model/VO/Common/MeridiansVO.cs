/*
 * Records for meridians, each naming its acupoints as text, and for acupoints, each with a cost, a
 * chance, stats, a position and a power score.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class MeridiansVO
    {
        public int sid;
        public int next_id;
        public string name;
        public string acupoint_id;

        public MeridiansVO() { }
    }
    public class AcupointVO
    {
        public int sid;
        public int next_id;
        public string name;
        public int unlock;
        public int cop_num;
        public int chance;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int x;
        public int y;
        public int z;

        public AcupointVO() { }

        public int MilitaryPower
        {
            get
            {
                // Uses its own, lower weights and truncates with the int cast. Example: hp 100,
                // attack 10 and crit 5 give 50 + 30 + 6 = 86.
                double f = hp * 0.5 + mp * 0.5 + attack * 3 + armor * 3 + hit * 0.3 + dodge * 0.2 + crit * 1.2 + uncrit * 1.2;
                return (int)f;
            }
        }
    }
}
