/*
 * Plain record keyed by type and sub-type, with five integer fields named s, a, b, c and d.
 */
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class DevelopScoreVO
    {
        public int sid;
        public int type;
        public int sub_type;
        public int s;
        public int a;
        public int b;
        public int c;
        public int d;
        public DevelopScoreVO() { }
    }
}
