/*
 * Immutable pair of a window category and a delay, both set only in the constructor. Nothing here
 * reads or interprets them.
 */
using GameLibrary.Core.UI.Windows.ViewController;

namespace GameLibrary.Core.UI.Windows.Controller.MemoryManagement
{
    public class MemoryManager
    {
        public WindowCategory   Category   { get; private set; }
        public float            Delay      { get; private set; }

        public MemoryManager(WindowCategory _category, float _delay)
        {
            Category   = _category;
            Delay      = _delay;
        }
    }
}
