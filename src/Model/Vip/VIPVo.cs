/*
 * Record of one VIP level's limits and perks, with three derived values.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Vip
{
	public class VIPVo
	{
		public int vip;
		public int recharge;
		public int RMB;
		public int search_time;
		public int quick_fight_num;
		public string exp_add;
		public int unlimited_quick_num;
		public int boss_quick_num;
		public int resign_num;
		public string open_slot_add;
		public int horn_num;
		public int vip_dungeon_1;
		public int vip_dungeon_6;
		public int vip_dungeon_9;
		public int vip_dungeon
		{
			get
			{
                // Sum of the three dungeon fields. Example: 2, 1 and 0 give 3.
                return vip_dungeon_1 + vip_dungeon_6 + vip_dungeon_9;
			}
		}

		public string gift;
		public int giftNum
		{
			get
			{
				// Any gift value other than the empty string counts as one gift, and that includes
				// null.
				if (gift != string.Empty)
					return 1;
				return 0;
			}
		}

		public int item;
		public string itemName
		{
			get
			{
				// Item 0 means no item and shows the localized none text; any other id is looked
				// up in the static data.
				if (item == 0)
					return Singleton<Framework.Language.LanguageSystem>.Instance.getText("common", "none");
				return Singleton<StaticHttpData>.Instance.GetItem(item).name;
			}
		}

	}
}
