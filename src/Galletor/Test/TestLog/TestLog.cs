/*
 * Gives MLogger a console sink and an on-screen window sink at every log level, then draws buttons
 * that each send one kind of log entry so the output of both sinks can be compared.
 */
using UnityEngine;
using System;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Log;

namespace Galletor.Test.TestLog
{
    class TestLog : MonoBehaviour
    {
        protected void Start()
        {
            ILog[] logs = new ILog[]
            {
                new UnityConsoleLog(),
				new UnityWindowLog()
            };
            // This runs in Start, before the first OnGUI frame, so the logger has both sinks
            // before any button can send to it.
            MLogger.Init( LogLevel.All, logs );
        }
        void OnGUI()
        {
            Debug.developerConsoleVisible = true;
            GUILayout.BeginVertical();
            // Clicking this button does nothing; it only shows whether the player is a debug
            // build.
            GUILayout.Button("isDebugBuild: " + Debug.isDebugBuild);
            if (GUILayout.Button("info"))
            {
                MLogger.Log("info");
            }
            if (GUILayout.Button("warning"))
            {
                MLogger.LogWarning("warning");
            }
            if (GUILayout.Button("exception"))
            {
                MLogger.LogException(new Exception("exception"));
            }
            if (GUILayout.Button("error"))
            {
                MLogger.LogError("error");
                // One click sends two errors, so consecutive entries can be seen in both sinks.
                MLogger.LogError("error2");
            }
            if (GUILayout.Button("custom"))
            {
                MLogger.LogCustom("custom", this);
            }
            GUILayout.EndVertical();
        }
    }
}
