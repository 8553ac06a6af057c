/*
 * Equipment dialog kinds. Equip is the only member and has the value 0.
 */
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.View.Equipment
{
    public enum EquipmentDialogType
    {
        Equip
    }
}
