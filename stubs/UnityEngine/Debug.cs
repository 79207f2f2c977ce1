// Stand-in for UnityEngine.Debug (Unity engine): writes log lines to the console and keeps them in Debug.Logs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();

        public static void Log(object pMessage) { Write("[Log] ", pMessage); }
        public static void LogWarning(object pMessage) { Write("[Warning] ", pMessage); }
        public static void LogError(object pMessage) { Write("[Error] ", pMessage); }
        public static void LogException(Exception pException)
        {
            // the engine's own reflection frames are left out of the trace
            List<string> tLines = new List<string>();
            foreach (string tLine in pException.ToString().Split('\n'))
            {
                if (tLine.IndexOf("System.Reflection.", StringComparison.Ordinal) < 0 && tLine.IndexOf("InvokeStub_", StringComparison.Ordinal) < 0 && tLine.IndexOf("UnityEngine.EngineLoop.", StringComparison.Ordinal) < 0)
                {
                    tLines.Add(tLine.TrimEnd('\r'));
                }
            }
            Write("[Error] ", string.Join("\n", tLines));
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 pStart, Vector3 pEnd, Color pColor) { }

        private static void Write(string pPrefix, object pMessage)
        {
            string tLine = pPrefix + (pMessage == null ? "Null" : pMessage.ToString());
            Logs.Add(tLine);
            Console.Out.WriteLine(tLine);
        }
    }
}
