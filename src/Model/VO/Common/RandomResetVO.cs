/*
 * Plain record of one reset entry with its random value text, item cost and gold.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class RandomResetVO
	{
		public int sid;
		public int type;
		public int level;
		public int value_max;
		public string random_value;
		public int item_id;
		public int item_num;
		public int gold;

	}
}
