/*
 * Holds a player's profile, currencies and combat stats as public fields, and derives one power
 * score from the combat stats.
 */
namespace Galletor.Hunter.Model.VO.User
{
	public class UserVO
	{
		public string uid;
		public string name;
		public int lv;
		public long exp;
		public int career;
		public int hp;
		public int mp;
		public int attack;
		public int armor;
		public int hit;
		public int dodge;
		public int crit;
		public int uncrit;
		public int[] skills;
		public double spoints;
		public int spoints_ct;
		public long gold;
		public int viplv;
		public int diamond;//钻石
		public int likewise;
		public int mount;
		public int eternal;
		public int regct;
		public int credit;
		public int smelting;
		public long sociatyId;
		public string sociatyName;
		public int contribution;
		public int totalContribution;
		public int sign;//VIP签到
		public int sex;
		public long teamId;
		public int mailNum;//邮件数
		public int currStage;
		public int newHand;
		public int vipPoint;
		public int joinTime;//创角时间
		public int continueDays;
		public int currTitle;
		public int recharge;
		
		/// <summary>
		/// A weighted sum of eight combat stats, worked out in float and cut toward zero by the int
		/// cast. For example, hp 1000, attack 100, armor 50 and all other stats 0 give 300 + 1500 +
		/// 750 = 2550. Level, skills and currencies do not count.
		/// </summary>
		public int MilitaryPower {
			get{
				float militaryPower = (this.hp * 0.3f) + (this.mp * 1f) + (this.attack * 15f) + (this.armor * 15f)
				               + (this.hit * 1f) + (this.dodge * 10f) + (this.crit * 2f) + (this.uncrit * 1f);
				return (int) militaryPower;	
			}
		}	
		
	}
}
