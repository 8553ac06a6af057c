/*
 * Builds chat message JSON by string concatenation. NormalChatData holds the filtered content and
 * wraps it with the current user's id, name, sex, VIP level and society from UserModel, plus a
 * type code. MsgJsonData shares one static NormalChatData: text goes out as type 1. Voice first
 * builds a small object with address, file name and length, stores that string as the content and
 * sends it as type 2, so the voice details arrive as an escaped string inside Content.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.MainInterFace;
using Galletor.Hunter.Model.User;
using System;
using System.Text;

namespace Galletor.Hunter.View.Attribute
{
    /// <summary>
    /// 区域 -- 界面 -- 聊天数据
    /// </summary>
    public class NormalChatData
    {
        public string UID;
        /// <summary>
        /// 玩家昵称 UserModel
        /// </summary>
        public string UName;
        public int Sex;
        public int SocietyID;
        public string SocietyName;
        public int TeamId;
        public int VipLv;
        /// <summary>
        /// 聊天内容
        /// </summary>
        public string Content;
        /// <summary>
        /// 聊天类型 文字 图片 语音 
        /// </summary>
        public int Type;

        public void SetInfo(string content)
        {
            // The stored content is already filtered for sensitive words, so GetJson emits only
            // the filtered text.
            Content = Singleton<LanguageSystem>.Instance.FilterSensitive(content);
        }

        public string GetJson(int type)
        {
            // String values pass through EscapeJson, so quotes or backslashes in names cannot end
            // the JSON string early.
            string jsonStr = "{\"UID\":\"" + EscapeJson(Singleton<UserModel>.Instance.Uid) + "\",";
            jsonStr += string.Format("\"UName\":\"{1}\",", Singleton<SearchIpAddress>.Instance.IPAdd, EscapeJson(Singleton<UserModel>.Instance.UserName));
            // Numeric fields are appended unquoted through their string conversion. The output
            // begins like {"UID":"...","UName":"...","Sex":1,.
            jsonStr += "\"Sex\":" + Singleton<UserModel>.Instance.Sex + ",";
            jsonStr += "\"VipLv\":" + Singleton<UserModel>.Instance.Viplv + ",";
            jsonStr += "\"SocietyID\":" + Singleton<UserModel>.Instance.SocietyId + ",";
            jsonStr += "\"SocietyName\":\"" + EscapeJson(Singleton<UserModel>.Instance.SocietyName) + "\",";
            jsonStr += "\"Type\":" + type + ",";
            jsonStr += "\"Content\":\"" + EscapeJson(Content) + "\"}";
            return jsonStr;
        }

        private static string EscapeJson(object value)
        {
            // Convert.ToString returns an empty string for null, so a null field serializes as "".
            string s = Convert.ToString(value);
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < 0x20)
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 区域 -- 界面 -- 聊天数据
    /// </summary>
    public class MsgJsonData
    {
        /// <summary>
        /// One instance is shared by every call, and each call overwrites Content before
        /// serializing, so the result reflects only the content of that call.
        /// </summary>
        private static NormalChatData ChatData = new NormalChatData();
        public static string GetJsonString(string content)
        {
            ChatData.SetInfo(content);
            return ChatData.GetJson(1);
        }

        public static string GetVoiceJson(string url, string FileName, int len)
        {
            string jsonStr = "{\"Address\":\"" + EscapeJson(url) + "\",";
            jsonStr += "\"FileName\":\"" + EscapeJson(FileName) + "\",";
            // Length is written as a quoted string, for example "Length":"12", not as a JSON
            // number.
            jsonStr += "\"Length\":\"" + len + "\"}";
            // The inner JSON goes through the sensitive-word filter and is escaped again in
            // GetJson, so its quotes appear as \" inside Content.
            ChatData.SetInfo(jsonStr);
            return ChatData.GetJson(2);
        }

        private static string EscapeJson(string s)
        {
            // A null url or file name becomes an empty string.
            if (s == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < 0x20)
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

    }
}
