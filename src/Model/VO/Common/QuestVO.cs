/*
 * Plain record of one quest, chained by next_quest_id, with level limits and gold, experience and
 * item rewards.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class QuestVO
    {
        public int id;
        public int next_quest_id;
        public string name;
        public int level;
        public int submit_level;
        public int complete_quest_atk;
        public int rew_gold;
        public int rew_exp;
        public int rew_item;
        public int rew_item_num;

        public QuestVO() { }
    }
}
