namespace Galletor.Hunter.Model.Adventure
{
	/// <summary>
	/// 屠魔塔队伍
	/// </summary>
	public class AbattoirVO
	{
		/// <summary>
		/// GetLeaderId returns this only when memberList has at least one entry.
		/// </summary>
		public long teamLeader;
		public AbattoirMemberVO[] memberList;
	}

	/// <summary>
	/// 屠魔塔队员 / 积分排行
	/// </summary>
	public class AbattoirMemberVO
	{
		public long uid;
		public string name;
		public int lv;
		public int viplv;
		public int fightVal;
		public int rank;
		/// <summary>
		/// GetCurrentUserInfo fills rank and score from AbattoirModel's current values.
		/// </summary>
		public int score;
	}
}
