// Stand-in for Unity's small UnityEngine services: Time, Random, Screen, SystemInfo, RemoteSettings, AndroidJavaClass/Object, script attributes.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.FrameStep;
        public static float time => (float)Engine.time;
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed of 0 gives the same sequence on every run, where Unity seeds its generator
        /// differently at each start.
        /// </summary>
        internal static System.Random generator = new System.Random(0);

        public static int Range(int minInclusive, int maxExclusive) => minInclusive >= maxExclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below one, so maxInclusive itself never comes back here, unlike Unity,
        /// where both ends can be returned.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1f)
                        return v;
                }
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, where Unity reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn Phone";
    }

    // Unity Analytics remote settings: nothing new is fetched, so every key has its default; a fetch still reports Updated.
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        public static float GetFloat(string key, float defaultValue = 0f) => defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => defaultValue;
        public static void CallOnUpdate() => Updated?.Invoke();
    }

    // The Java side of an Android phone on which only this app is installed.
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) => this.className = className;

        public T Call<T>(string methodName, params object[] args)
        {
            object result;
            if (className == "android.app.Activity" && methodName == "getPackageManager")
                result = new AndroidJavaObject("android.content.pm.PackageManager");
            else if (className == "android.content.pm.PackageManager" && methodName == "getLaunchIntentForPackage")
                result = (string)args[0] == Application.identifier ? new AndroidJavaObject("android.content.Intent") : null;
            else
                throw new Exception("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in class " + className);
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string name;

        public AndroidJavaClass(string className) : base(className) => name = className;

        public T GetStatic<T>(string fieldName)
        {
            if (name == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new Exception("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + name);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredComponent;
        public RequireComponent(Type requiredComponent) => this.requiredComponent = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class SelectionBase : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
