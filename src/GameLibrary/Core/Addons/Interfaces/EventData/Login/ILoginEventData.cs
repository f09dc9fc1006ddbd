/*
 * Login event data is op event data with no members of its own.
 */
using GameLibrary.Core.Addons.Interfaces.EventData.Op;

namespace GameLibrary.Core.Addons.Interfaces.EventData.Login
{
    public interface ILoginEventData : IOpEventData
    {
    }
}
