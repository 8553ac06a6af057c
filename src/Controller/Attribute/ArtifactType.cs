using System;

namespace Galletor.Hunter.Controller.Attribute
{
    /// <summary>
    /// Starts at 0, and values are explicit, so reordering members keeps their numbers.
    /// </summary>
    public enum ArtifactType
    {
        /// <summary>
        /// 属性
        /// </summary>
        Attribute = 0,

        /// <summary>
        /// 坐骑
        /// </summary>
        mount = 1,

        /// <summary>
        /// 同位神格
        /// </summary>
        likewise = 2,
        /// <summary>
        /// 永恒之塔（炼体）
        /// </summary>
        eternal = 3,
        /// <summary>
        /// 神格
        /// </summary>
        godhead = 4
    }
}
