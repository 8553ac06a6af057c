/*
 * Plain JSON-shaped reward: experience, gold, smelting amount and the item list.
 */
namespace Galletor.Hunter.Combat.Data
{
    public class RewardInfo
    {
        public int exp;
        public int gold;
        public RewardItemInfo[] items;
        public int smelting;
    }
}
