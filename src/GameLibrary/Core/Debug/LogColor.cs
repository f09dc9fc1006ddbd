/*
 * Lists ten lowercase color names in the Debug logging namespace.
 */
namespace GameLibrary.Core.Debug
{
    public enum LogColor
    {
        black,
        blue,
        brown,
        green,
        orange,
        magenta,
        marron,
        red,
        white,
        yellow
    }
}
