using LitJson;

namespace Galletor.Hunter.Model.Mail
{
    /// <summary>
    /// 邮件
    /// </summary>
    public class MailVo
    {
        public long id;             // 邮件id
        public int type;            // 1 系统 2 PVP 3 活动
        public string title;        // 标题
        public string content;      // 内容
        public long ct;             // 发送时间（秒）
        /// <summary>
        /// Check the JSON type before reading fields, since mail without attachments carries an
        /// array, not an object.
        /// </summary>
        public JsonData award;      // 附件：gold, diamond, exp, credit, items；无附件时为空数组
    }
}
