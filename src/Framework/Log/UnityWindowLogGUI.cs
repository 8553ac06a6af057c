/*
 * Draws a draggable IMGUI window that gathers colored log lines into one rich-text string inside a
 * scroll view. LogLine appends text and pushes the scroll to the end. OnGUI redraws every frame
 * with buttons to toggle mini size, go fullscreen, or close. Closing removes UnityWindowLog
 * entries from MLogger.Logs and destroys this object.
 */
using UnityEngine;
using System.Collections;
using Galletor.Framework.Log;


namespace Galletor.Hunter.Framework.Log
{
    internal class UnityWindowLogGUI : MonoBehaviour
    {
        /// <summary>
        /// Rich text is on so that the color tags LogLine adds are rendered.
        /// </summary>
        private readonly GUIStyle guiStyle = new GUIStyle { richText = true, margin = new RectOffset(4, 4, 1, 1), fontStyle = FontStyle.Bold };
        private readonly Vector2 MINI_SIZE = new Vector2(25, 25);
        private readonly Vector2 NORMAL_SIZE = new Vector2(296, 180);
        public Vector2 scrollPosition = Vector2.zero;

        private Rect windowRect = new Rect(20, 20, 300, 200);
        private GUIContent logContent = new GUIContent();

        public void LogLine(LogLevel level, object message, string stackTrace)
        {
            if (stackTrace != null)
            {
                // 如果不是异常 会把DEBUG。LOG那段给去掉
                if (level != LogLevel.EXCEPTION)
                {
                    // For example, "A\nB\nC" becomes "B\nC".
                    stackTrace = stackTrace.IndexOf('\n') >= 0 ? stackTrace.Substring(stackTrace.IndexOf('\n') + 1) : string.Empty;
                }
                // message is an object, so this concatenation turns it into a string. A null
                // message leaves only the newline and the trace.
                message += System.Environment.NewLine + stackTrace;
            }
            // 不同等级 不一样的颜色
            switch (level)
            {
                case LogLevel.LOG:
                    message = "<color=white>" + message + "</color>";
                    break;

                case LogLevel.WARN:
                    message = "<color=yellow>" + message + "</color>";
                    break;

                case LogLevel.EXCEPTION:
                    message = "<color=purple>" + message + "</color>";
                    break;

                case LogLevel.ERROR:
                    message = "<color=red>" + message + "</color>";
                    break;

                case LogLevel.CUSTOM:
                    message = "<color=lime>" + message + "</color>";
                    break;
            }
            // Every line stays in this single GUIContent for the window's lifetime.
            this.logContent.text += message + System.Environment.NewLine;
            // MaxValue pushes the scroll view to its end so the newest line is visible.
            this.scrollPosition.y = System.Single.MaxValue;
        }

        #region unity 回调
        private void OnGUI()
        {
            // Uses the fixed window id 0; GUI.Window returns the dragged rect, and storing it
            // makes the move persist.
            windowRect = GUI.Window(0, windowRect, DoMyWindow, "UnityWindowLog");
        }

        void DoMyWindow(int windowID)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            // 大小切换按钮
            if (GUILayout.Button("-", GUILayout.Width(20), GUILayout.Height(20)))
            {
                // Mini goes to normal, and any other size, fullscreen included, goes to mini.
                // Normal is 296x180 while the starting rect is 300x200, so the first press always
                // shrinks the window.
                if (windowRect.size == MINI_SIZE)
                {
                    windowRect.size = NORMAL_SIZE;
                }
                else
                {
                    windowRect.size = MINI_SIZE;
                }
            }

            // 全屏按钮
            if (GUILayout.Button("+", GUILayout.Width(20), GUILayout.Height(20)))
            {
                windowRect = new Rect(0, 0, Screen.width, Screen.height);
            }

            // 关闭按钮 关闭窗口接收并清除所有的日志缓存
            if (GUILayout.Button("x", GUILayout.Width(20), GUILayout.Height(20)))
            {
                // Keeps every logger whose exact type is not UnityWindowLog, then replaces
                // MLogger.Logs with that filtered array.
                System.Collections.ArrayList _logs = new System.Collections.ArrayList();

                foreach (var log in MLogger.Logs)
                {
                    if (log.GetType() != typeof(UnityWindowLog))
                    {
                        _logs.Add(log);
                    }
                }

                MLogger.Logs = (ILog[])_logs.ToArray(typeof(ILog));
                GameObject.Destroy(gameObject);
            }


            GUILayout.EndHorizontal();

            // Subtracts 4 and 25 from the window size, leaving room for the border and the button
            // row.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(windowRect.width - 4), GUILayout.Height(windowRect.height - 25));
            GUILayout.Label(logContent, guiStyle);
            GUILayout.EndScrollView();

            GUILayout.EndVertical();
            // The oversized rect makes the whole window a drag handle at any size.
            GUI.DragWindow(new Rect(0, 0, 10000, 10000));
        }
        #endregion

    }
}
