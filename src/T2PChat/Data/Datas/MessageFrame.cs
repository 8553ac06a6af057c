/*
 * Turns Message subclasses into one-line JSON and back, with a leading "type" property holding the
 * simple class name. The static constructor scans the Message assembly once and indexes every
 * concrete subclass in Message's own namespace by that name. FromLine accepts only names in that
 * index, while ToLine writes whatever class it is given.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using T2PChat.Data.Messages;

namespace T2PChat.Data.Datas
{
    /// <summary>
    /// 消息的线路格式：每条消息一行JSON（UTF-8，以'\n'结尾），"type"为消息类名。
    /// </summary>
    public static class MessageFrame
    {
        private static readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>();

        static MessageFrame()
        {
            foreach (Type type in typeof(Message).Assembly.GetTypes())
            {
                // Abstract classes and those in other namespaces are not indexed; a repeated
                // simple name overwrites the earlier entry.
                if (type.IsSubclassOf(typeof(Message)) && !type.IsAbstract && type.Namespace == typeof(Message).Namespace)
                {
                    mTypes[type.Name] = type;
                }
            }
        }

        public static string ToLine(Message message)
        {
            JObject json = JObject.FromObject(message);
            // For example, JoinChannelRequest with ChannelName "world" becomes
            // {"type":"JoinChannelRequest","ChannelName":"world"}.
            json.AddFirst(new JProperty("type", message.GetType().Name));
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// 解析一行；不认识的消息返回null。
        /// </summary>
        public static Message FromLine(string line)
        {
            JObject json;
            try
            {
                json = JObject.Parse(line);
            }
            catch (JsonException)
            {
                return null;
            }
            Type type;
            // A missing "type" key, like an unknown name, gives null.
            if (!mTypes.TryGetValue((string)json["type"] ?? string.Empty, out type))
            {
                return null;
            }
            json.Remove("type");
            return (Message)json.ToObject(type);
        }
    }
}
