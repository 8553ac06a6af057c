namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// 神格材料
    /// </summary>
    public enum GodHeadSubType
    {
        /*神炉材料1武器材料 2防护材料3腰带材料4技能守护材料如果有其他材料请填写在改类型后面*/

        /// <summary>
        /// 武器
        /// </summary>
        Weapon = 1,
        /// <summary>
        /// 衣服
        /// </summary>
        Cloth = 2,
        /// <summary>
        /// 腰带
        /// </summary>
        Belt = 3,
        /// <summary>
        /// 技能守护材料（卷轴）
        /// </summary>
        SkillBook = 4
    }
}
