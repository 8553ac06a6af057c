/*
 * Plain record of one compose recipe: up to five ingredient ids and the result id, all kept as
 * strings, plus a success chance and a gold cost.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class ComposeVO
    {
        //注意 与表格不一致
        public int sid;
        public int type;
        public string item1_id;
        public string item2_id;
        public string item3_id;
        public string item4_id;
        public string item5_id;
        public string com_item_id;
        public int chance;
        public int gold;

        public ComposeVO() { }
    }
}
