/*
 * Plain record of one level entry: contribution, gold, four num_ counts and a description.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class GulidVO
    {
        public int sid;
        public int level;
        public int contribution;
        public double gold;
        public int num_39001;
        public int num_39002;
        public int num_39003;
        public int num_39004;
        public string desc;
    }
}
