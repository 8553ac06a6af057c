/*
 * Plain record of one login award: date, item text, gold, diamond, experience and a status value.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class LoginAwardVO
    {
        public int sid;
        public int type;
        public int date;
        public string item;
        public int gold;
        public int diamond;
        public int exp;
        public string desc;
        public int status;

        public LoginAwardVO()
        { }
    }
}
