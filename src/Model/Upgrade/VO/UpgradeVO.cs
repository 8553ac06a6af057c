using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.Model.Upgrade.VO
{
    /// <summary>
    /// 版本信息
    /// </summary>
    public class DataVersionVO
    {
        /// <summary>
        /// 技能数据版本号
        /// </summary>
        public string skill = string.Empty;
        /// <summary>
        /// 关卡数据版本号
        /// </summary>
        public string pass = string.Empty;
        /// <summary>
        /// 卡牌数据版本号
        /// </summary>
        public string card = string.Empty;
        /// <summary>
        /// 符文数据版本号
        /// </summary>
        public string rune = string.Empty;
        /// <summary>
        /// 宝石数据版本号
        /// </summary>
        public string gem = string.Empty;
        /// <summary>
        /// 道具数据版本号
        /// </summary>
        public string item = string.Empty;
        /// <summary>
        /// 成就版本号
        /// </summary>
        public string achievement = string.Empty;
        /// <summary>
        /// 碎片版本号
        /// </summary>
        public string patchcard = string.Empty;

        public DataVersionVO()
        { 
        }

        /// <summary>
        /// Rebuilt on every read, so it always reflects the current field values.
        /// </summary>
        public string ToJsonString
        {
            get
            {
                // Keys follow the field order. A null field concatenates as an empty string, so
                // every value stays a quoted string; all defaults give {"skill":"","pass":""
                // ,...}. The extra spaces are legal JSON whitespace.
                return "{\"skill\":\"" + skill + "\",\"pass\":\"" + pass + "\" ,\"card\":\"" + card + "\",\"rune\": \"" + rune + "\",\"gem\":\"" + gem + "\",\"item\":\"" + item + "\",\"achievement\":\"" + achievement + "\",\"patchcard\":\"" + patchcard + "\"}";
            }
        }

    }
}
