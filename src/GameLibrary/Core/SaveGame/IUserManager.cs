/*
 * Manages users keyed by ShortGuid. It can add, delete, list and look up users and switch the
 * current user. Adding and deleting a user take a save flag, and IsMultiUserCapable reports
 * whether the manager supports more than one user.
 */
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.SaveGame
{
    public interface IUserManager
    {
        bool IsMultiUserCapable {get;}
        
        UserData GetCurrentUser { get; }
        void AddNewUser(bool save);
        UserData SetCurrentUser(ShortGuid userId);

        ShortGuid[] GetUserIds();
        UserData GetUser(ShortGuid userId);
        void DelUser(ShortGuid userId, bool save);
    }
}
