namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// None = 0 is the default value; the other kinds run from 1 to 5 with explicit values.
    /// </summary>
    public enum ItemType
    {
        None = 0,

        /// <summary>
        /// 消耗
        /// </summary>
        Consume = 1,

        /// <summary>
        /// 装备
        /// </summary>
        Equipment = 2,

        /// <summary>
        /// 物品
        /// </summary>
        Material = 3,

        /// <summary>
        /// 宝石
        /// </summary>
        Gem = 4,

        /// <summary>
        /// 神格
        /// </summary>
        GodHead = 5
    }
}
