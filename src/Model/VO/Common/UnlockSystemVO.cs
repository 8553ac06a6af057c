namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 解锁系统数据
	/// </summary>
	public class UnlockSystemVO
	{
		/// <summary>
		/// Record key; unlock_lv is the level at which the system named by system opens.
		/// </summary>
		public int id;
		/// <summary>
		/// 开启等级
		/// </summary>
		public int unlock_lv;
		/// <summary>
		/// 系统ID
		/// </summary>
		public string system;
	}
}
