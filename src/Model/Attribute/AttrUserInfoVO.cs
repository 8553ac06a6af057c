/*
 * Attribute screen payload for a user, their equipped items by slot and their god head info, with
 * a total reforge count over the equipment.
 */
using System;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.Attribute
{
	public class AttrUserInfoVO
	{
		public UserVO user;
		public Equips equip;
        public GodHeadVO godHoodInfo;
	}

	public class Equips
	{
		public PackageInfoVO helmet;
		public PackageInfoVO clothe;
		public PackageInfoVO pant;
		public PackageInfoVO shoe;
		public PackageInfoVO belt;
		public PackageInfoVO necklace;
		public PackageInfoVO ring1;
		public PackageInfoVO ring2;
		public PackageInfoVO jade;
		public PackageInfoVO weapon;

		public int reforgeNum {
			// Adds up reforge over all ten slots and skips empty (null) ones, so no equipment
			// gives 0.
			get {
				int num = 0;
				if (helmet != null) {
					num += helmet.reforge;
				}
				if (clothe != null) {
					num += clothe.reforge;
				}
				if (pant != null) {
					num += pant.reforge;
				}
				if (shoe != null) {
					num += shoe.reforge;
				}
				if (belt != null) {
					num += belt.reforge;
				}
				if (necklace != null) {
					num += necklace.reforge;
				}
				if (ring1 != null) {
					num += ring1.reforge;
				}
				if (ring2 != null) {
					num += ring2.reforge;
				}
				if (jade != null) {
					num += jade.reforge;
				}
				if (weapon != null) {
					num += weapon.reforge;
				}
				return num;
			}
		}
	}
}
