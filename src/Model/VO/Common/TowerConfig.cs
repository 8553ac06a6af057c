/*
 * Plain record of one tower level, linked to its neighbours by pre_id and next_id, with its NPC
 * and rewards.
 */
using LitJson;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
	public class TowerConfig
	{
		public int id;
		public int pre_id;
		public int next_id;
		public int level;
		public int npc_id;
		public int damage_desc;
		public string item;
		public int gold;
		public int diamond;
		public int exp;
	}
}
