using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// none = 0 is the default; after fight = 2 the values count up implicitly: mount 3, eternal 4,
    /// likewise 5, godhood 6.
    /// </summary>
    public enum WorshipType
    {
        /// <summary>
        ///　保留字段，没有崇拜信息 
        /// </summary>
        none = 0,
        /// <summary>
        /// 等级
        /// </summary>
        lv = 1,
        /// <summary>
        /// 战力
        /// </summary>
        fight = 2,
        /// <summary>
        /// 坐骑
        /// </summary>
        mount,
        /// <summary>
        /// 永恒之塔
        /// </summary>
        eternal,
        /// <summary>
        /// 同位神格
        /// </summary>
        likewise,
        /// <summary>
        /// 神格
        /// </summary>
        godhood
    }
}
