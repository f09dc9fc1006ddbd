namespace GameLibrary.Core.Debug
{
    public enum LogLevel
    {
        L0_VERBOSE = 0, // verbose
        L1_DEBUG = 1,   // debug
        L2_INFO = 2,    // info
        L3_WARNING = 3, // warning
        L4_ERROR = 4,   // error

        L5_ALWAYS = 5,  // writes the log no matters what is the Log Level. Example: initialization, etc.

        L6_DISABLED = 6 // with this option selected, nothing can be written in that level.
    }
}
