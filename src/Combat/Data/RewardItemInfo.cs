/*
 * One rewarded item as received: item id, level, count and the user item id.
 */
namespace Galletor.Hunter.Combat.Data
{
    public class RewardItemInfo
    {
        public int itemId;
        public int level;
        public int num;
        public int userItemId;
    }
}
