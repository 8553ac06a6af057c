/*
 * Describes one fighter as received in a combat log, and Unit.Initialize copies it into the unit's
 * properties. The pid prefix decides the kind: m_ for monsters, p_ for players and g_ for god
 * heads; a null pid matches none of them.
 */
using System;

namespace Galletor.Hunter.Combat.Data
{
    public class UnitInfo
    {
        public int camp;
        public int eternal;
        public string icon;
        public int hp;
        public int lv;
        public int likewise;
        public int mhp;
        public int mp;

        public string name;
        /// <summary>
        /// Also the model resource id. For players, Unit.Initialize reads a value starting with
        /// "man" as sex 1 and anything else as 2.
        /// </summary>
        public string type;
        public string pid;
        public string sociatyName;

        public int viplv;
        public int weaponId;
        public int mount;

        public int sex;
        public int type2;
        public string title;

        public bool IsMonster
        {
            get { return pid != null && pid.StartsWith("m_"); }
        }

        public bool IsPlayer
        {
            get { return pid != null && pid.StartsWith("p_"); }
        }

        public bool IsGodHead
        {
            get { return pid != null && pid.StartsWith("g_"); }
        }
    }

}
