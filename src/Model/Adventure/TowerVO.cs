/*
 * Tower data objects; TowerConfig is not read from the response but attached by
 * TowerModel.RequestMain.
 */
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Adventure
{
	public class TowerVO
	{
		public int currTowerId;
		public TowerRankVO[] list;
		/// <summary>
		/// 该塔的配置
		/// </summary>
		public TowerConfig TowerConfig;
	}

	public class TowerRankVO
	{
		/// <summary>
		/// 排名 0表示无
		/// </summary>
		public int rank;
		public int damage;
		public string name;
	}
}
