/*
 * Holds one VIP scene entry as plain public fields, with no behaviour of its own.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class VipSenceVO
	{
		public int sid;
		public int vip_lv;
		public string name;
		public string scene_icon;
		public string scene_id;
		public string npc_id;
		public int limit_num;
		public string drop_id;
	}
}
