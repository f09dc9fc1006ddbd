using GameLibrary.Core.UI.Windows.Controller;

namespace GameLibrary.Core.UI.Input.Controller
{
    /// <summary>
    /// Input Restrictions can be added to input elements, in order to (optionally) show custom error messages to the user.
    /// E.g: Check if we are offline, and show a message like "No internet connection".
    /// </summary>
    public abstract class InputRestriction
    {
        protected InputRestriction() { }
        
        public string lockedMessage;

        public abstract bool CheckRestriction();

        public void ShowLockedMessage()
        {
            
        }
    }
}
