// Stand-in for Unity's engine (not the real engine): Application, Screen, SystemInfo, Resources, Debug, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        // host-only setters
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform { get; set; }
    }

    public static class Screen
    {
        // host-only setters
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        internal static readonly string defaultId = "device-" + Environment.MachineName;

        // host-only setters
        public static bool supportsGyroscope { get; set; }
        public static string deviceUniqueIdentifier { get; set; } = defaultId;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        // host-only: what Load(path) returns.
        public static void Register(string path, Object obj) => registry[path] = obj;

        public static Object Load(string path)
        {
            Object obj;
            return registry.TryGetValue(path, out obj) && obj != null ? obj : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        /// <summary>
        /// The context object is dropped here, while Unity uses it to select that object when the
        /// log entry is clicked in the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        /// <summary>
        /// Warnings, errors and exceptions all go to standard output, told apart only by a text
        /// prefix, while Unity keeps them as separate log types.
        /// </summary>
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception exception) => Log("Exception: " + exception);
        /// <summary>
        /// Draws nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) => this.header = header;
    }
}
