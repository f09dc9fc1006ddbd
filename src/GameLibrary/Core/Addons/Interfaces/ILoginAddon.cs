/*
 * Extends the addon lifecycle with create-user, login and logout requests, and IsLogged reports
 * whether a user is logged in. Each request pairs a Build method that produces its event data with
 * a Request method that takes that data and returns a bool.
 */
using GameLibrary.Core.Addons.Interfaces.EventData.Login;

namespace GameLibrary.Core.Addons.Interfaces
{
    public interface ILoginAddon : IAddon
    {
        bool IsLogged { get; }

        ICreateUserEventData BuildCreateUserEventData();
        bool RequestCreateUserAndLogin(ICreateUserEventData _data);

        ILoginEventData BuildLoginEventData();
        bool RequestLogin(ILoginEventData _data);

        ILogoutEventData BuildLogoutEventData();
        bool RequestLogout(ILogoutEventData _data);
    }
}
