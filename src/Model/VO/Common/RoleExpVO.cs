/*
 * Plain record pairing a role level with an experience value.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class RoleExpVO
    {
        public int lv;
        public double exp;

        public RoleExpVO() { }
    }
}
