/*
 * Plain data objects for scene copy screens: team list entries, the main payload with its items
 * and members, and a mopup cost where 0 blocks mopup.
 */
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
	public class SenceCopyTeamVO
	{
		public long teamId;
		public int fightVal;
		public int memberNum;
		public string teamLeaderName;
		public bool isLock;
	}


	public class SenceCopyVO
	{
		public SenceCopyItemVO[] list;
		public SenceMemberVO[] memberList;
		public int sid;
		/// <summary>
		/// 扫荡钻石消耗 0 则不能扫荡
		/// </summary>
		public int mopupDiamond;

	}

	public class SenceCopyItemVO
	{
		public int sid;
		public int count;

		private SenceCopyConfig _config;
		/// <summary>
		/// Looked up by sid on first read and cached; a null lookup is retried on the next read,
		/// and a later change to sid does not refresh it.
		/// </summary>
		public SenceCopyConfig Config {
			get {
				if (_config == null) {
					_config = Singleton<StaticHttpData>.Instance.GetSenceCopy (sid);
				}
				return _config;
			}
		}
	}



	public class SenceMemberVO
	{
		public string name;
		public int power;
		public bool isCaptain;
	}




}
