/*
 * Holds a unit's plain stats and status, and clamps HP and MP into their ranges. When HP reaches
 * zero, it messages the other components and updates the combat HUD.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat.Entities
{

    public class UnitPropertyCollection : MonoBehaviour
    {
        public int Camp;
        public float Hp;
        public string Id;
        public string LegionName;
        public int Level;
        public float MaxHp;
        public float MaxMp;
        public float Mp;
        public string Name;
        public Sex Sex;
        public int VipLevel;
        public string Icon;
        public int type2;
        public string title;
        public int eternal;
        public int likewise;
        public int mount;//坐骑 0无


        /// <summary>
        /// This one-shot flag makes the HUD death task and the bar removal run once per unit.
        /// OnUnitDead is still sent on every SetHp call that leaves HP at 0.
        /// </summary>
        private bool _hasDestoryUnit;

        public bool IsAlive
        {
            get { return Hp > 0; }
        }

        public void SetHp(float value)
        {
            // With MaxHp 100, SetHp(150) stores 100, and SetHp(-20) stores 0 and triggers the
            // death path.
            Hp = Mathf.Clamp(value, 0, MaxHp);

            if (Hp <= 0)
            {
                SendMessage("OnUnitDead", SendMessageOptions.DontRequireReceiver);


                if (!_hasDestoryUnit)
                {
                    // This needs a scene object named "CombatLogPlayer" that has a CombatLogPlayer
                    // component.
                    GameObject.Find("CombatLogPlayer").GetComponent<CombatLogPlayer>().Hud.MonsterDeadTask(Id);

                    //多人副本，boss,小怪(不包含精灵小怪) 需要销毁血条
                    GameObject.Find("CombatLogPlayer").GetComponent<CombatLogPlayer>().Hud.destoryUnitBar(Id,type2);

                    _hasDestoryUnit = true;
                }
                
            }
        }

        public void SetMp(float value)
        {
            Mp = Mathf.Clamp(value, 0, MaxMp);
        }

        public bool IsMonster
        {
            // The unit's kind comes from the Id prefix, so "m_12" is a monster. A null Id makes
            // all three checks false.
            get { return Id != null && Id.StartsWith("m_"); }
        }

        public bool IsPlayer
        {
            get { return Id != null && Id.StartsWith("p_"); }
        }

        public bool IsGodHead
        {
            get { return Id != null && Id.StartsWith("g_"); }
        }
    }

}
