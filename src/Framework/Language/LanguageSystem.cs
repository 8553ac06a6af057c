/*
 * Holds localized text loaded from a two-level JSON object that maps group name to key to string,
 * and serves lookups with $0, $1 placeholder substitution. It also wraps an optional
 * SensitiveTable for word filtering. A lookup with an unknown group or key logs an error and
 * returns "group - key" instead of throwing. The sensitive-word methods pass input through, or
 * return null, until InitSensitive or ReInitSensitive has created the table.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Text.RegularExpressions;

using Galletor.Hunter.Framework.Common;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Language
{
    public class LanguageSystem : Singleton<LanguageSystem>
    {
        private Dictionary<string, Dictionary<string, string>> _group;
        private SensitiveTable _sensitiveTable;

        public LanguageSystem()
        {
            _group = new Dictionary<string, Dictionary<string, string>>();
        }

        public void parse(string text)
        {
            // Clearing first means each parse fully replaces all earlier text.
            _group.Clear();

            JsonData jsonObject = LitJson.JsonMapper.ToObject(text);
            IDictionary<string, JsonData> dict = jsonObject;
            foreach (string groupKey in dict.Keys)
            {
                Dictionary<string, string> group = new Dictionary<string, string>();

                var groupNode = dict[groupKey];
                IDictionary<string, JsonData> keyDict = groupNode;
                foreach (string key in keyDict.Keys)
                {
                    // Every value is stored in its JsonData string form, whatever its JSON type.
                    string val = keyDict[key].ToString();
                    group.Add(key, val);
                }
                _group.Add(groupKey, group);
            }
        }

        public string getText(string group, string key)
        {
            if (!_group.ContainsKey(group))
            {
                MLogger.LogError("找到不到文案 group: " + group + ", key: " + key);
                return group + " - " + key;
            }

            Dictionary<string, string> langText = _group[group];
            if (!langText.ContainsKey(key))
            {
                MLogger.LogError("找到不到文案 group: " + group + ", key: " + key);

                return group + " - " + key;
            }

            // Turns the literal three-character sequences of two backslashes followed by n or r
            // into a real newline or carriage return.
            return langText[key].Replace("\\\\n", "\n").Replace("\\\\r", "\r");
        }

        /// <summary>
        /// Splices replaceTxt over the matched span. For txt "ab{x}cd" with a match "{x}" at index
        /// 2, the result is "ab" + replaceTxt + "cd".
        /// </summary>
        private string replaceString(Match match, string txt, string replaceTxt)
        {
            string head = txt.Substring(0, match.Index);
            string tail = txt.Substring(match.Index + match.Value.Length);


            string str = head + replaceTxt + tail;
           
            return str;
        }

        public string getReplaceTxt(string txt, params object[] list)
        {
            // Replaces each "$i" with list[i].ToString() in index order. For "$0 has $1" with
            // ("sword", 3) the result is "sword has 3". A null element throws on ToString.
            for (int i = 0; i < list.Length; ++i)
            {
                string srcTxt = list[i].ToString();
                txt =txt.Replace("$" + i, srcTxt);
            }

            return txt;
        }

        public string getReplaceTxt(string group, string key, params object[] list)
        {
            // A missing entry yields the "group - key" fallback, and substitution still runs on
            // it.
            string txt = getText(group, key);

            for (int i = 0; i < list.Length; ++i)
            {
                string srcTxt = list[i].ToString();
                txt = txt.Replace("$" + i, srcTxt);
            }

            return txt;
        }

        public void InitSensitive(string text)
        {
            // Null or empty text leaves any existing table untouched.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            _sensitiveTable = new SensitiveTable();
            _sensitiveTable.Init(text);

        }

        public void ReInitSensitive(string text)
        {
            // Unlike InitSensitive, this always passes the text to Init, so the old word list is
            // replaced even by empty text.
            if (_sensitiveTable == null)
            {
                _sensitiveTable = new SensitiveTable();
            }

            _sensitiveTable.Init(text);
        }

        public string FilterSensitive(string str)
        {
            if (_sensitiveTable == null)
            {
                return str;
            }

            return _sensitiveTable.Filter(str);
        }

        public string GetSensitiveString(string str)
        {
            if (_sensitiveTable == null)
            {
                // Null here means no table exists, which differs from the empty string
                // SensitiveTable returns when nothing matches.
                return null;
            }

            return _sensitiveTable.GetSensitiveString(str);
        }
    }
}
