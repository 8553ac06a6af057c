/*
 * Plain record of ranking rewards: three ranking texts, each paired with an item text, plus
 * open_server_day.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class RankActiveVO
	{
		public int sid;
		public int type;
		public string ranking_1;
		public string item_1;
		public string ranking_2;
		public string item_2;
		public string ranking_3;
		public string item_3;
		public int open_server_day;
	}
}
