// Stand-in for Unity's Application and Debug: a phone build's platform values, and the log written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Assert value, 1, is absent here; the other numbers match Unity's.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>
    /// Unity's ReachableViaCarrierDataNetwork, 1, is absent here.
    /// </summary>
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    /// <summary>
    /// Only the two landscape values exist here; Unity also has the portrait ones and AutoRotation.
    /// </summary>
    public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

    // The languages of the localization files (Resources/Localization), with Unity's numbers, which saves keep.
    public enum SystemLanguage { English = 10, Russian = 30 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; internal set; }
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static string identifier => "com.truetycoon.game";
        public static string version => "1.0";
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        // Test-only: the device goes offline (NotReachable) or back online.
        public static void SetReachabilityForTest(NetworkReachability value) => internetReachability = value;

        /// <summary>
        /// Only logs the address here; Unity opens it in the browser or app that handles it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("Error in a log handler: " + e); }
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        public static void LogException(Exception exception)
        {
            if (!unityLogger.logEnabled)
                return;
            Console.WriteLine("Error: " + exception);
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        // Event parameters as the stand-ins of the analytics and ads services log them: {key=value, ...}.
        internal static string Format(IEnumerable<KeyValuePair<string, object>> values) =>
            "{" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";

        static void Write(LogType type, object message)
        {
            if (!unityLogger.logEnabled)
                return;
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "") + text);
            Application.Log(text, "", type);
        }
    }
}
