/*
 * A static lookup from each EquipmentPart's enum name to an entry holding that part and its
 * display name. The lookup is built once, when the class is first used.
 */
using System.Collections.Generic;

namespace Galletor.Hunter.Controller.Equipment
{
    /// <summary>
    /// 装备部位：按部位名（EquipmentPart 的名字，也是属性界面装备格子的名字）查部位和显示名
    /// </summary>
    public class EquipmentPartEntity
    {
        /// <summary>
        /// Keys come from EquipmentPart.ToString, so renaming an enum member changes its key. The
        /// indexer throws KeyNotFoundException for names not listed, so use TryGetValue on unknown
        /// strings. readonly guards only the reference, not the contents. ring1 and ring2 share one
        /// display name.
        /// </summary>
        public static readonly Dictionary<string, EquipmentPartEntity> Entitys = new Dictionary<string, EquipmentPartEntity>
        {
            { EquipmentPart.weapon.ToString(), new EquipmentPartEntity(EquipmentPart.weapon, "武器") },
            { EquipmentPart.helmet.ToString(), new EquipmentPartEntity(EquipmentPart.helmet, "头盔") },
            { EquipmentPart.clothe.ToString(), new EquipmentPartEntity(EquipmentPart.clothe, "衣服") },
            { EquipmentPart.pant.ToString(), new EquipmentPartEntity(EquipmentPart.pant, "裤子") },
            { EquipmentPart.belt.ToString(), new EquipmentPartEntity(EquipmentPart.belt, "腰带") },
            { EquipmentPart.shoe.ToString(), new EquipmentPartEntity(EquipmentPart.shoe, "鞋子") },
            { EquipmentPart.ring1.ToString(), new EquipmentPartEntity(EquipmentPart.ring1, "戒指") },
            { EquipmentPart.ring2.ToString(), new EquipmentPartEntity(EquipmentPart.ring2, "戒指") },
            { EquipmentPart.necklace.ToString(), new EquipmentPartEntity(EquipmentPart.necklace, "项链") },
            { EquipmentPart.jade.ToString(), new EquipmentPartEntity(EquipmentPart.jade, "玉佩") },
        };

        /// <summary>
        /// Part and Name are set only by the constructor, so an entry cannot change after creation.
        /// </summary>
        public EquipmentPart Part { get; private set; }

        public string Name { get; private set; }

        public EquipmentPartEntity(EquipmentPart part, string name)
        {
            Part = part;
            Name = name;
        }
    }
}
