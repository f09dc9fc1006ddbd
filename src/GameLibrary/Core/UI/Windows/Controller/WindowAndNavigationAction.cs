/*
 * Pairs a navigation action with the window and configuration it targets (a Back keeps whether it
 * was forced, so a queued one is replayed as it was asked). Equality is built on
 * WindowAndConfiguration's own value equality, and ToString gives a readable text form. The pair
 * may be null: ToString handles that, but GetHashCode does not.
 */

namespace GameLibrary.Core.UI.Windows.Controller
{
    public class WindowAndNavigationAction
    {
        public NavigationAction    NavigationAction      { get; private set; }
        public WindowAndConfiguration WindowAndConfiguration { get; private set; }
        public bool                Force                 { get; private set; }

        public WindowAndNavigationAction(NavigationAction _navigationAction, WindowAndConfiguration _windowAndConfiguration, bool _force = false)
        {
            NavigationAction      = _navigationAction;
            WindowAndConfiguration = _windowAndConfiguration;
            Force                 = _force;
        }

        public override bool Equals(object _obj)
        {
            if (_obj == null)
            {
                return false;
            }
            
            WindowAndNavigationAction other = _obj as WindowAndNavigationAction;

            if ((object)other == null)
            {
                return false;
            }
            
            // WindowAndConfiguration's == compares values, so two requests built from separate but
            // equal pairs match.
            return other.NavigationAction == NavigationAction && other.WindowAndConfiguration == WindowAndConfiguration;
        }

        public override string ToString()
        {
            // NavigateTo prints the action and window id only when the pair is set. Back prints
            // fixed text whether or not a pair exists. ClosePopup with a pair prints like
            // NavigateTo. Any other case, NavigateTo or ClosePopup without a pair, gives the
            // fallback text.
            if (NavigationAction == NavigationAction.NavigateTo && WindowAndConfiguration != null)
            {
                return string.Format("NavigationAction : {0} : {1}", NavigationAction, WindowAndConfiguration.Window.WindowId);
            }
            else if (NavigationAction == NavigationAction.Back)
            {
                return string.Format ("NavigationAction: Back");
            }
            else if (NavigationAction == NavigationAction.ClosePopup && WindowAndConfiguration != null)
            {
                return string.Format("NavigationAction : {0} : {1}", NavigationAction, WindowAndConfiguration.Window.WindowId);
            }

            return "Navigation Action ???";
        }

        public bool Equals(WindowAndNavigationAction _windowAndNavigationAction)
        {
            if ((object)_windowAndNavigationAction == null)
            {
                return false;
            }
            
            return _windowAndNavigationAction.NavigationAction == NavigationAction && _windowAndNavigationAction.WindowAndConfiguration == WindowAndConfiguration;
        }

        public override int GetHashCode()
        {
            // Calling GetHashCode on a null WindowAndConfiguration throws, so a request without a
            // pair, such as Back, cannot be hashed.
            return NavigationAction.GetHashCode() ^ WindowAndConfiguration.GetHashCode();
        }

        public static bool operator ==(WindowAndNavigationAction _left, WindowAndNavigationAction _right)
        {
            // Both null compare equal and one null compares unequal. Otherwise the Equals(object)
            // override decides.
            return WindowAndNavigationAction.Equals(_left, _right);
        }
        
        public static bool operator !=(WindowAndNavigationAction _left, WindowAndNavigationAction _right)
        {
            return !WindowAndNavigationAction.Equals(_left, _right);
        }
    }
}
