// Stand-in for the Android system reached through JNI: the activity, intents (share chooser recorded), runtime permissions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Java object of one of the few classes the game reaches: android.content.Intent (the action is
    /// kept; type and extras are accepted; createChooser), the Unity activity (startActivity records the intent) and
    /// the support-library permission calls. AndroidSystem holds the device state.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public string ClassName { get; private set; }
        public string Action { get; private set; }

        /// <summary>
        /// Unity passes these arguments to the Java constructor; this stub ignores them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)AndroidSystem.GetStatic(ClassName, fieldName);
        }

        object Invoke(string methodName, object[] args)
        {
            switch (ClassName + "." + methodName)
            {
                case "android.content.Intent.setAction":
                    Action = (string)args[0];
                    return this;
                // Android's Intent stores the type and extras, but here setType and putExtra keep
                // nothing.
                case "android.content.Intent.setType":
                case "android.content.Intent.putExtra":
                    return this;
                case "android.app.Activity.startActivity":
                    AndroidSystem.StartedActivities.Add((AndroidJavaObject)args[0]);
                    Console.WriteLine("[Android] startActivity " + ((AndroidJavaObject)args[0]).Action);
                    return null;
            }
            // Unity throws AndroidJavaException for a missing Java member; this stub throws a
            // plain Exception with the Java error text.
            throw new Exception("java.lang.NoSuchMethodError: " + ClassName + "." + methodName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)AndroidSystem.CallStatic(ClassName, methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidSystem.CallStatic(ClassName, methodName, args);
        }
    }

    /// <summary>
    /// Device state: granted permissions, permission requests, started activities. A test sets
    /// userGrantsPermissions to choose the user's answer to a permission dialog.
    /// </summary>
    public static class AndroidSystem
    {
        public static bool userGrantsPermissions = true;
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        public static readonly List<string> RequestedPermissions = new List<string>();
        public static readonly List<AndroidJavaObject> StartedActivities = new List<AndroidJavaObject>();
        static readonly AndroidJavaObject currentActivity = new AndroidJavaObject("android.app.Activity");

        internal static object GetStatic(string className, string fieldName)
        {
            switch (className + "." + fieldName)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return currentActivity;
                case "android.content.Intent.ACTION_SEND": return "android.intent.action.SEND";
                case "android.content.Intent.EXTRA_SUBJECT": return "android.intent.extra.SUBJECT";
                case "android.content.Intent.EXTRA_TEXT": return "android.intent.extra.TEXT";
            }
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        internal static object CallStatic(string className, string methodName, object[] args)
        {
            switch (className + "." + methodName)
            {
                // Android's chooser wraps the target intent and title; this one keeps neither and
                // only sets the chooser action.
                case "android.content.Intent.createChooser":
                    return new AndroidJavaObject("android.content.Intent").Call<AndroidJavaObject>("setAction", "android.intent.action.CHOOSER");
                case "android.support.v4.content.ContextCompat.checkSelfPermission":
                    return GrantedPermissions.Contains((string)args[1]) ? 0 : -1;
                // Android shows a dialog and reports the answer later through a callback; here
                // userGrantsPermissions decides at once.
                case "android.support.v4.app.ActivityCompat.requestPermissions":
                    foreach (string permission in (string[])args[1])
                    {
                        RequestedPermissions.Add(permission);
                        if (userGrantsPermissions)
                        {
                            GrantedPermissions.Add(permission);
                        }
                        Console.WriteLine("[Android] permission " + permission + (userGrantsPermissions ? " granted" : " denied"));
                    }
                    return null;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }
    }
}
