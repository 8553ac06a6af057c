namespace Galletor.Hunter.Combat.Data
{
    /// <summary>
    /// 玩家属性类型
    /// </summary>
    public enum UnitPropertyType
    {
        /// <summary>
        /// Hp
        /// </summary>
        Hp = 1,

        /// <summary>
        /// MaxHp
        /// </summary>
        MaxHp = 2,

        /// <summary>
        /// Mp
        /// </summary>
        Mp = 3,

        /// <summary>
        /// MaxMp
        /// </summary>
        MaxMp = 4,
    }
}
