using System;

namespace UMU
{
    /// <summary>
    /// Debug build switch, read from the GAME_DEBUG setting ("1" or "true"); off by default.
    /// </summary>
    public static class DebugMode
    {
        public static bool IsDebug
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("GAME_DEBUG");
                return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
