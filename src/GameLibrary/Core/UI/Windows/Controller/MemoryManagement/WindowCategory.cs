/*
 * Window categories from None to All; None is the default value.
 */
namespace GameLibrary.Core.UI.Windows.Controller.MemoryManagement
{
    public enum WindowCategory
    {
        None,
        Specific,
        Connected,
        All
    }
}
