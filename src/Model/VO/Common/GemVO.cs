/*
 * Gem stat record with an integer power score.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class GemVO
    {
        public int sid;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int skill_id;

        public int power
        {
            get
            {
                // Integer weighted sum of the stats. Example: attack 10 and hit 2 give 50 + 40 =
                // 90.
                return hp + mp + attack * 5 + armor * 5 + hit * 20 + dodge * 20 + crit * 25 + uncrit * 25;
            }
        }

        public GemVO() { }
    }
}
