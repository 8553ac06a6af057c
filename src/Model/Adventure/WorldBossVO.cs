/*
 * World boss server state plus derived display values. It covers the inspire bonus text, the next
 * boss config and the end time of the current boss. Config lookups go through StaticHttpData on
 * every read, and only the end timestamp is cached.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
	public class WorldBossVO
	{


		public int damage;
		public int rank;
		public int inspire_succ_count;
		public int inspire_type;
		public int inspire_coin;
		public RankListItem[] list;
		public WorldBossVOVO worldBoss;

		public int nextBossId;

		public string Inspire {
			get {
				// Each successful inspire counts 10 percent, e.g. 3 gives "30%".
				return this.inspire_succ_count * 10 + "%";
			}
		}

		public VO.Common.WorldBossVO NextBoss {
			get { return StaticHttpData.Instance.GetWorldBoss (this.nextBossId); }
		}

		private int _curBossEndTime;
		public int CurBossEndTime {
			get {
				// Zero means not yet computed; the value is then built from today's local date and
				// the boss config's end_time and kept for later reads.
				if (_curBossEndTime == 0) {
					string str_e = DateTime.Now.ToString ("yyyy-MM-dd ") + this.worldBoss.WorldBoss.end_time;
					DateTime DTE = DateTime.Parse (str_e);
					_curBossEndTime = TimeUtil.DateTimeToTimestamp (DTE);
				}
				return _curBossEndTime;
			}
		}



	}

	public class RankListItem
	{
		/// <summary>
		/// 排名 0表示无
		/// </summary>
		public int rank;
		public int damage;
		public string name;
	}



	public class WorldBossVOVO
	{
		public int bossId;
		public int hp;
		public int npc_id;

		public VO.Common.WorldBossVO WorldBoss {
			get { return StaticHttpData.Instance.GetWorldBoss (bossId); }
		}

		public NpcVO Npc {
			get { return StaticHttpData.Instance.GetNpc (npc_id); }
		}

	}
}
