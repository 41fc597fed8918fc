// Stand-in for UnityEngine's Debug and Application (Unity is not here): log lines go to Engine.Log; the platform is
// Engine.Platform (an Android device unless a test says otherwise).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object _message) => Engine.Log.Add(_message == null ? "Null" : _message.ToString());

        public static void LogError(object _message) => Engine.Log.Add("[Error] " + _message);

        // Type, message and the top stack frame on one line.
        public static void LogException(Exception _exception)
        {
            string trace = _exception.StackTrace ?? "";
            int end = trace.IndexOf('\n');
            string top = (end < 0 ? trace : trace.Substring(0, end)).Trim();
            Engine.Log.Add("[Exception] " + _exception.GetType().Name + ": " + _exception.Message + (top.Length > 0 ? " (" + top + ")" : ""));
        }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 _start, Vector3 _end, Color _color)
        {
        }

        public static void DrawRay(Vector3 _start, Vector3 _dir, Color _color)
        {
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;

        public static RuntimePlatform platform => Engine.Platform;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static void OpenURL(string _url)
        {
            Engine.OpenedUrls.Add(_url);
            Engine.Log.Add("OpenURL " + _url);
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
}
