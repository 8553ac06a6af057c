/*
 * Plain record of one boss entry with its guild_lv, monster and rewards.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class GuildBossVO
	{
		public int sid;
		public int guild_lv;
		public int monster_id;
		public int gold;
		public int exp;
		public string item_id;
	}
}
