/*
 * Holds one world boss entry; its start and end times are kept as raw strings, not parsed.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 世界BOSS数据
	/// </summary>
	public class WorldBossVO
	{
		public int id;
		public int npc_id;
		public string package_id;
		public string start_time;
		public string end_time;
	}
}
