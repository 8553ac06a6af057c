/*
 * Holds a unit's skills. Initialize rebuilds the collection from a SkillVO array, putting each
 * skill on its own GameObject owned by the Unit found in Awake.
 */
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitSkillCollection : ComponentCollection<UnitSkill>
    {
        protected override string Name
        {
            get { return "Skills"; }
        }

        protected Unit Unit { get; private set; }

        /// <summary>
        /// 根据ini_id 获取技能
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public UnitSkill GetSkillByInitialId(int skillId)
        {
            // Returns the first skill whose ini_id matches, or null if none does.
            return Items.FirstOrDefault(item => item.Info.ini_id == skillId);
        }

        public void Initialize(SkillVO[] skillInfos)
        {
            // Clearing first means a second Initialize replaces the skills rather than appending
            // to them.
            Clear();

            foreach (var info in skillInfos)
            {

                GameObject skillGo = new GameObject("Skill");
                UnitSkill skill = skillGo.AddComponent<UnitSkill>();
                // Unit is set in Awake, so an earlier call would give each skill a null Owner.
                skill.Initialize(Unit, info);
                Add(skill);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            Unit = GetComponent<Unit>();
        }
    }
}
