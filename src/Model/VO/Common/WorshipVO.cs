namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 膜拜者
	/// </summary>
	public class WorshipVO
	{
		/// <summary>
		/// uid is a long here but a string in UserVO, so convert before comparing the two.
		/// </summary>
		public long uid;//用户ID
		public string name;//昵称
		public string sociatyName;//战盟名称
		public int lv;//等级
		public int viplv;//vip等级
		public int worship;//膜拜次数
		public int eternal;//不朽值
		public int mount;//神兽
		public int likewise;//神兵
		public int score;//政绩
		public int godlv;//神兽等级
		public int star;//神兵星阶
	}
}
