/*
 * Plain record of an NPC's level, display data, combat stats, four skill ids and drop data.
 */
using UnityEngine;

namespace Galletor.Hunter.Model.VO.Common
{
	public class NpcVO
	{
		public int npc_id;
		/// <summary>
		/// Read-only alias of npc_id; the two always agree.
		/// </summary>
		public int npcId
		{
			get
			{
				return npc_id;
			}
		}
		public int lv;
		public string name;
		public string model;
		public string icon;
		public string title;
		public int type;
		public int type2;
		public int exp;
		public int gold;
		public int hp;
		public int mp;
		public int attack;
		public int armor;
		public int hit;
		public int dodge;
		public int crit;
		public int uncrit;
		public int skill1;
		public int skill2;
		public int skill3;
		public int skill4;
		public int cdrop;
		public int talk;
	}
}
