using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Each level of a skill is its own row, with its own costs.
    /// </summary>
    public class SkillVO
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        public int next_id;
        public int ini_id;
        /// <summary>
        /// 类型 1普通 2环形 3线性
        /// </summary>
        public int type;
        /// <summary>
        /// 冷却时间
        /// </summary>
        public int cooldown;
        /// <summary>
        /// 品质
        /// </summary>
        public int quality;
        /// <summary>
        /// 前提技能ID
        /// </summary>
        public int pre_skill_id;
        /// <summary>
        /// 技能名
        /// </summary>
        public string name;
        /// <summary>
        /// 需求等级
        /// </summary>
        public int unlock;
        /// <summary>
        /// 技能等级
        /// </summary>
        public int level;
        /// <summary>
        /// 升级消耗宝石
        /// </summary>
        public int levelup_misc;
        /// <summary>
        /// 升级消耗铜币
        /// </summary>
        public int levelup_gold;
        /// <summary>
        /// 技能图标
        /// </summary>
        public string icon;
        /// <summary>
        /// 消耗魔法值
        /// </summary>
        public int cost_mp;
        /// <summary>
        /// 需要技能书数量
        /// </summary>
        public int item_num;
        /// <summary>
        /// 技能说明
        /// </summary>
        public string desc;

        public SkillVO() { }
    }
}
