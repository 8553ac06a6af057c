/*
 * Represents one skill of a unit. It charges MP when cast and computes the remaining cooldown from
 * the last cast time. Initialize must run first, because every other member reads Info or Owner.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Entities
{
    public class UnitSkill : MonoBehaviour
    {
        private long mLastCastTime;

        /// <summary>
        /// 放技能
        /// </summary>
        public event Action Casted;

        /// <summary>
        /// 冷却时间
        /// </summary>
        public float Cooldown
        {
            get
            {
                // With a cooldown of 5 and a cast 2000 ms ago, this gives 5 − 2 = 3 seconds. Past
                // the cooldown it is clamped to 0.
                float value = Mathf.Clamp(Info.cooldown - (TimeManager.NowLocalMs - mLastCastTime) / 1000f,0, float.MaxValue);

                return value;
            }
        }

        public float CooldownPercent
        {
            // This is the fraction of the cooldown still remaining, so 3 of 5 gives 0.6.
            get { return Cooldown / Info.cooldown; }
        }

        /// <summary>
        /// 使用技能的单位
        /// </summary>
        public Unit Owner { get; private set; }

        /// <summary>
        /// 原数据
        /// </summary>
        public SkillVO Info { get; private set; }

        /// <summary>
        /// 是否冷却
        /// </summary>
        public bool IsCooldown
        {
            get { return Cooldown <= 0; }
        }

        public void Cast()
        {
            // Cast does not check IsCooldown or whether there is enough MP. SetMp clamps, so 10 MP
            // with a cost of 15 ends at 0.
            if (Info.cost_mp > 0)
            {
                Owner.Properties.SetMp(Owner.Properties.Mp - Info.cost_mp);
            }

            // Stamping the time restarts the cooldown, which Cooldown then measures against this
            // value.
            mLastCastTime = TimeManager.NowLocalMs;

            if(Casted != null)
            {
                Casted();
            }
        }

        /// <summary>
        /// 初始化起示变量
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="skillInfo"></param>
        public void Initialize(Unit owner, SkillVO skillInfo)
        {
            
            Owner = owner;
            Info = skillInfo;

        }

    }

}
