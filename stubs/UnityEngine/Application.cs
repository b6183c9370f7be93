// Stand-in for the Unity engine: Application, platform and language enums, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The running application. persistentDataPath comes from env GAME_DATA_PATH (default ~/.rhythmgame),
    /// platform from GAME_PLATFORM (RuntimePlatform name or number, default Android), systemLanguage from
    /// GAME_LANGUAGE (SystemLanguage name or number, default English). Quit and OpenURL are recorded in
    /// quitRequested and lastOpenedURL.
    /// </summary>
    public static class Application
    {
        /// <summary>True once Application.Quit was called (reset by Runner.Reset).</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>The last URL passed to OpenURL (null if none since Runner.Reset).</summary>
        public static string lastOpenedURL { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rhythmgame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get { return ParseEnv("GAME_PLATFORM", RuntimePlatform.Android); }
        }

        public static SystemLanguage systemLanguage
        {
            get { return ParseEnv("GAME_LANGUAGE", SystemLanguage.English); }
        }

        public static bool isEditor
        {
            get
            {
                RuntimePlatform p = platform;
                return p == RuntimePlatform.OSXEditor || p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.LinuxEditor;
            }
        }

        /// <summary>From env GAME_BUNDLE_ID (default "com.example.game").</summary>
        public static string identifier
        {
            get { return Environment.GetEnvironmentVariable("GAME_BUNDLE_ID") ?? "com.example.game"; }
        }

        /// <summary>Settable by tests; default NotReachable when env GAME_OFFLINE=1, else ReachableViaLocalAreaNetwork.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                if (reachability.HasValue)
                {
                    return reachability.Value;
                }
                return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1"
                    ? NetworkReachability.NotReachable
                    : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            set { reachability = value; }
        }

        private static NetworkReachability? reachability;

        /// <summary>Records the request and sends OnApplicationQuit to the scripts.</summary>
        public static void Quit()
        {
            quitRequested = true;
            Runner.SendApplicationQuit();
        }

        /// <summary>Records the URL in lastOpenedURL (nothing is opened).</summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
        }

        internal static void ResetState()
        {
            quitRequested = false;
            lastOpenedURL = null;
            reachability = null;
        }

        private static T ParseEnv<T>(string variable, T fallback) where T : struct
        {
            string value = Environment.GetEnvironmentVariable(variable);
            if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out T parsed))
            {
                return parsed;
            }
            return fallback;
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>Platforms with the engine's numbers.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        tvOS = 31
    }

    /// <summary>Languages with the engine's names and numbers.</summary>
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        German = 15,
        Hungarian = 18,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class SystemInfo
    {
        /// <summary>From env GAME_DEVICE_MODEL, else the machine name.</summary>
        public static string deviceModel
        {
            get { return Environment.GetEnvironmentVariable("GAME_DEVICE_MODEL") ?? Environment.MachineName; }
        }

    }
}
