/*
 * Plain record of one title with its texts and eight stat values.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class TitleVo
    {
        public int id;
        public string name;
        public string title;
        public string desc;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;

        public TitleVo() { }
    }
}
