namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// Starts at 1; a zero value matches no member.
    /// </summary>
    public enum GemSubType
    {
        /// <summary>
        /// 属性宝石
        /// </summary>
        AttributeGem = 1,

        /// <summary>
        /// 技能宝石
        /// </summary>
        SkillGem = 2,
    }
}
