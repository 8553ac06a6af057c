/*
 * Routes log calls through a level mask to a replaceable set of output sinks. MLogger holds static
 * state: Level selects which kinds of message pass, and Logs lists the sinks, each of which
 * receives every call that passes. By default there is a single sink that writes to the Unity
 * console. Init swaps the mask and the sinks together, and SetUid stores an identifier beside
 * them.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galletor.Framework.Log
{
    /// <summary>
    /// 日志等级（可组合，用作输出筛选）
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        /// <summary>
        /// Values are distinct bits so levels can be OR-ed into a mask; All is the union of the
        /// five.
        /// </summary>
        LOG = 1,
        WARN = 2,
        ERROR = 4,
        EXCEPTION = 8,
        CUSTOM = 16,
        All = LOG | WARN | ERROR | EXCEPTION | CUSTOM
    }

    /// <summary>
    /// 日志输出端
    /// </summary>
    public interface ILog
    {
        void Log(object message, string stackTrace, Object context = null);
        void LogWarning(object message, string stackTrace, Object context = null);
        void LogException(Exception exception, Object context = null);
        void LogError(object message, string stackTrace, Object context = null);
        void LogCustom(object message, string stackTrace, Object context = null);
    }

    /// <summary>
    /// 输出到 Unity 控制台
    /// </summary>
    public class UnityConsoleLog : ILog
    {
        /// <summary>
        /// This sink ignores the stack trace argument.
        /// </summary>
        public void Log(object message, string stackTrace, Object context = null) { Debug.Log(message, context); }
        public void LogWarning(object message, string stackTrace, Object context = null) { Debug.LogWarning(message, context); }
        public void LogException(Exception exception, Object context = null) { Debug.LogException(exception); }
        public void LogError(object message, string stackTrace, Object context = null) { Debug.LogError(message, context); }
        /// <summary>
        /// Custom messages appear as ordinary console logs.
        /// </summary>
        public void LogCustom(object message, string stackTrace, Object context = null) { Debug.Log(message, context); }
    }

    /// <summary>
    /// 日志：按等级分发到各输出端，默认输出到 Unity 控制台
    /// </summary>
    public static class MLogger
    {
        public static ILog[] Logs = { new UnityConsoleLog() };
        public static LogLevel Level = LogLevel.All;
        public static string Uid { get; private set; }

        /// <summary>
        /// Replaces the whole sink array rather than adding to it; logs must not be null once an
        /// enabled level is logged, because the foreach over it would throw.
        /// </summary>
        public static void Init(LogLevel level, ILog[] logs)
        {
            Level = level;
            Logs = logs;
        }

        public static void SetUid(string uid)
        {
            Uid = uid;
        }

        public static void Log(object message, Object context = null)
        {
            // Each method tests one bit of the mask: with Level set to WARN | ERROR (6), 6 & LOG
            // is 0, so Log writes nothing while LogWarning reaches every sink. The stack trace is
            // always passed as null.
            if ((Level & LogLevel.LOG) != 0) foreach (var log in Logs) log.Log(message, null, context);
        }

        public static void LogWarning(object message, Object context = null)
        {
            if ((Level & LogLevel.WARN) != 0) foreach (var log in Logs) log.LogWarning(message, null, context);
        }

        public static void LogError(object message, Object context = null)
        {
            if ((Level & LogLevel.ERROR) != 0) foreach (var log in Logs) log.LogError(message, null, context);
        }

        public static void LogException(Exception exception, Object context = null)
        {
            if ((Level & LogLevel.EXCEPTION) != 0) foreach (var log in Logs) log.LogException(exception, context);
        }

        public static void LogCustom(object message, Object context = null)
        {
            if ((Level & LogLevel.CUSTOM) != 0) foreach (var log in Logs) log.LogCustom(message, null, context);
        }
    }
}
