/*
 * Stores '|'-separated sensitive words, bucketed by their first character, and scans text for
 * them. Filter replaces every occurrence of each matched word with "**", and GetSensitiveString
 * returns the first matched word. Init clears earlier words, so each call replaces the whole list.
 */
using Galletor.Framework.Log;
using System.Collections.Generic;
using UnityEngine;

public class SensitiveTable
{
    /// <summary>
    /// Each bucket keeps words in input order, duplicates included, and matching tries them in that
    /// order.
    /// </summary>
    protected Dictionary<char, List<string>> m_dictSensitives = new Dictionary<char, List<string>>();

    public SensitiveTable()   
    {

    }

    public void Init(string txt)
    {
        string[] wordList = txt.Split('|');
        m_dictSensitives.Clear();

        for (int i = 0; i < wordList.Length; ++i)
        {
            string sz = wordList[i];
            // Skips the empty entries produced by leading, trailing or doubled '|'.
            if (string.IsNullOrEmpty(sz))
            {
                continue;
            }

            List<string> szCharList = null;
            if (!m_dictSensitives.TryGetValue(sz[0], out szCharList))
            {
                szCharList = new List<string>();
                m_dictSensitives[sz[0]] = szCharList;
            }

            szCharList.Add(sz);
        }

        // The logged count includes the skipped empty entries.
        MLogger.Log("敏感词库初始化完毕，词条数：" + wordList.Length);
    }

    public string Filter(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        List<string> szCharList = null;
        for (int i = 0; i < str.Length; ++i)
        {
            if (!m_dictSensitives.TryGetValue(str[i], out szCharList))
            {
                continue;
            }

            // Takes the first word in the bucket that prefixes the rest of the text. With "ab|abc"
            // in that order, "abcd" matches "ab".
            string subStr = str.Substring(i);
            for (int j = 0; j < szCharList.Count; ++j)
            {
                if (subStr.StartsWith(szCharList[j]))
                {
                    // Replaces all occurrences in the whole string with two asterisks whatever the
                    // word's length: "xbadx" with "bad" becomes "x**x". The scan then continues on
                    // the shortened string.
                    str = str.Replace(szCharList[j], "**");
                    break;
                }
            }
        }

        return str;
    }

    public string GetSensitiveString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        List<string> szCharList = null;
        for (int i = 0; i < str.Length; ++i)
        {
            if (m_dictSensitives.TryGetValue(str[i], out szCharList))
            {
                string subStr = str.Substring(i);
                for (int j = 0; j < szCharList.Count; ++j)
                {
                    if (subStr.StartsWith(szCharList[j]))
                    {
                        // Returns the earliest-positioned match, or the empty string below when no
                        // word matches.
                        return szCharList[j];
                    }
                }

            }
        }

        return string.Empty;
    }
}
