namespace Galletor.Hunter.Config
{
    /// <summary>
    /// 公会/角色配置
    /// </summary>
    public class SocietyConfig
    {
        /// <summary>
        /// 性别（角色类型）1：男，2：女，3：蛮荒
        /// </summary>
        public enum Sex
        {
            /// <summary>
            /// Values are the codes 1..3; 0 is not a member.
            /// </summary>
            MAN = 1,
            WOMAN = 2,
            BARBARIAN = 3,
        }
    }
}
