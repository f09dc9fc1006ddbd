namespace GameLibrary.Core.Utils
{
    /// <summary>
    /// The framework's log helpers
    /// </summary>
    public static class DebugLog
    {
        /// <summary>
        /// Writes a warning to the log
        /// </summary>
        public static void PrintW(string _message)
        {
            UnityEngine.Debug.LogWarning(_message);
        }
    }
}
