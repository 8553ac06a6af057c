using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
	public class EndlessVO
	{
		/// <summary>
		/// 当前关卡，小于0表示全部通过
		/// </summary>
		public int currFloor;
		/// <summary>
		/// 剩余重置次数
		/// </summary>
		public int remainNum;
		/// <summary>
		/// 重置消耗钻石
		/// </summary>
		public int resetDiamond;
		/// <summary>
		/// 今日已用扫荡次数
		/// </summary>
		public int userd_unlimited_quick_num;

		public EndlessConfig Config {
			// Looked up on every access, not cached. What a negative currFloor returns is up to
			// GetEndless.
			get { return Singleton<StaticHttpData>.Instance.GetEndless (currFloor); }
		}
	}
}
