/*
 * Holds a god-head's base stats and its equipped items, and combines them into one power figure.
 * GodHeadVO pairs a GodHeadInfo with a GodHeadEquips set of package items.
 * GodHeadInfo.MilitaryPower turns the base stats into a weighted score, and Power adds the
 * equipment power of the weapon, clothe and belt slots to it. GodHeadStar, GodHeadUP and
 * GodSacrificeVO are plain field records with no logic.
 */
namespace Galletor.Hunter.Model.Attribute
{
    public class GodHeadVO
    {
        public GodHeadInfo godHood;

        public GodHeadEquips equip;

        /// <summary>
        /// Both parts are created up front, so Power and reforgeNum work on a fresh object before
        /// any slot is filled.
        /// </summary>
        public GodHeadVO()
        {
            godHood = new GodHeadInfo();
            equip = new GodHeadEquips();
        }

        public int Power
        {
            get
            {
                // Only the weapon, clothe and belt slots add to the total; the three skill slots
                // are never counted. Example: a base of 750 plus a weapon of power 120 gives 870.
                int power = godHood.MilitaryPower;

                if (equip != null)
                {
                    if (equip.clothe != null)
                    {
                        power += equip.clothe.EquipmentVO.Power;
                    }
                    if (equip.belt != null)
                    {
                        power += equip.belt.EquipmentVO.Power;
                    }
                    if (equip.weapon != null)
                    {
                        power += equip.weapon.EquipmentVO.Power;
                    }
                }

                return power;
            }
        }

        public class GodHeadEquips
        {
            public Package.PackageInfoVO weapon;
            public Package.PackageInfoVO clothe;
            public Package.PackageInfoVO belt;
            public Package.PackageInfoVO skill1;
            public Package.PackageInfoVO skill2;
            public Package.PackageInfoVO skill3;

            /// <summary>
            /// Sums the reforge counts of the same three slots that Power counts. Empty slots add
            /// nothing, so an empty set gives 0.
            /// </summary>
            public int reforgeNum
            {
                get
                {
                    int num = 0;
                    if (clothe != null)
                    {
                        num += clothe.reforge;
                    }
                    if (belt != null)
                    {
                        num += belt.reforge;
                    }
                    if (weapon != null)
                    {
                        num += weapon.reforge;
                    }
                    return num;
                }
            }
        }
    }

    public class GodHeadInfo
    {
        public int ini_id;
        public long uid;
        public int lv;
        public int star;
        public int exp;
        public int sex;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;
        public int deblockct;
        public int ttl;
        public GodHeadInfo() { }

        public int MilitaryPower
        {
            get
            {
                // Weighted sum of the base stats, computed in float and truncated toward zero by
                // the int cast. Example: hp 1000, attack 20 and armor 10 give 300 + 300 + 150 =
                // 750; hp 5 alone gives 1.5, which is returned as 1.
                float f = hp * 0.3f + mp * 1 + attack * 15 + armor * 15 + hit * 1 + dodge * 10 + crit * 2 + uncrit * 1;
                return (int)f;
            }
        }
    }

    public class GodHeadStar
    {
        public int id;
        public int ini_id;
        public string model;
        public string name;
        public int lv;
        public int star;
        public int star_exp;
        public int item_id;
        public int num;
        public int hp;
        public int mp;
        public int attack;
        public int armor;
        public int hit;
        public int dodge;
        public int crit;
        public int uncrit;

        public GodHeadStar() { }
    }

    public class GodHeadUP
    {
        public int id;
        public int ini_id;
        public int lv;
        public int next_lv;
        public int star;
        public int chance;
        public int item_id;
        public int num;

        public GodHeadUP() { }
    }

    public class GodSacrificeVO
    {
        public int id;
        public int next_id;
        public string name;
        public int lv;
        public int exp;
        public int data_type;
        public string desc;

        public GodSacrificeVO() 
        { }

    }

}
