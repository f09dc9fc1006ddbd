/*
 * Immutable pairing of a window and its configuration with value equality. Two instances holding
 * the same window and configuration compare equal with Equals, == and != and produce the same
 * hash.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.UI.Windows.WindowModel;

namespace GameLibrary.Core.UI.Windows.Controller
{
    public class WindowAndConfiguration
    {
        public Window              Window        { get; private set; }
        public WindowConfiguration Configuration { get; private set; }

        public WindowAndConfiguration(Window _window, WindowConfiguration _configuration)
        {
            Window        = _window;
            Configuration = _configuration;
        }

        public override bool Equals(object _obj)
        {
            if (_obj == null)
            {
                return false;
            }

            WindowAndConfiguration wc = _obj as WindowAndConfiguration;

            // Casting to object forces a reference null check. Using == here would call back into
            // this class's operator.
            if ((object)wc == null)
            {
                return false;
            }

            // Each component is compared with its own == operator.
            return wc.Window == Window && wc.Configuration == Configuration;
        }

        public bool Equals(WindowAndConfiguration _windowAndConfiguration)
        {
            if ((object)_windowAndConfiguration == null)
            {
                return false;
            }

            return _windowAndConfiguration.Window == Window && _windowAndConfiguration.Configuration == Configuration;
        }

        public override int GetHashCode()
        {
            // Needs both Window and Configuration to be non-null. A null component makes this call
            // throw.
            return Window.GetHashCode() ^ Configuration.GetHashCode();
        }

        public static bool operator ==(WindowAndConfiguration _left, WindowAndConfiguration _right)
        {
            // Static object.Equals returns true when both are null and false when only one is.
            // Otherwise it calls the Equals(object) override.
            return WindowAndConfiguration.Equals(_left, _right);
        }

        public static bool operator !=(WindowAndConfiguration _left, WindowAndConfiguration _right)
        {
            return !WindowAndConfiguration.Equals(_left, _right);
        }
    }
}
