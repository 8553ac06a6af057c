/*
 * Tower fight reply: a combat log plus damage dealt, a nested fight result and a ranking list.
 */
namespace Galletor.Hunter.Model.Adventure
{
	public class TowerFightVO : Combat.Data.CombatLog
	{
		public int damage;
		public Combat.Data.CombatLog fightResult;

		public TowerRankVO [] list;
	}


}
