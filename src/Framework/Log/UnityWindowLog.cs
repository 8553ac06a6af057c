/*
 * Routes ILog calls into an on-screen IMGUI window. Constructing an instance reuses the static
 * window while it exists, or otherwise creates a hidden, persistent GameObject that carries
 * UnityWindowLogGUI. Each log method forwards the message and stack trace with its level, and all
 * instances write to the same shared window.
 */
using UnityEngine;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Log
{
    internal class UnityWindowLog : ILog
    {
        public UnityWindowLog()
        {
            createWindow();
        }

        public static UnityWindowLogGUI window = null;

        /// <summary>
        /// 创建一个日志窗口
        /// </summary>
        private UnityWindowLogGUI createWindow()
        {
            if (window != null) return window;

            GameObject obj = new GameObject("UnityWindowLog");
            // Hidden from the hierarchy and neither saved nor editable in the editor;
            // DontDestroyOnLoad keeps it alive across scene loads.
            obj.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;

            window = obj.AddComponent<UnityWindowLogGUI>();
            GameObject.DontDestroyOnLoad(obj);
            return window;
        }

        public void Log(object message, string stackTrace, Object context = null)
        {
            window.LogLine(LogLevel.LOG, message, stackTrace);
        }

        public void LogWarning(object message, string stackTrace, Object context = null)
        {
            window.LogLine(LogLevel.WARN, message, stackTrace);
        }

        public void LogException(System.Exception exception, Object context = null)
        {
            // Exceptions supply their own message and trace, and the GUI keeps the full trace only
            // for this level.
            window.LogLine(LogLevel.EXCEPTION, exception.Message, exception.StackTrace);
        }

        public void LogError(object message, string stackTrace, Object context = null)
        {
            window.LogLine(LogLevel.ERROR, message, stackTrace);
        }

        public void LogCustom(object message, string stackTrace, Object context = null)
        {
            window.LogLine(LogLevel.CUSTOM, message, stackTrace);
        }
    }
}
