using GameLibrary.Core.Data;

namespace GameLibrary.Core.SaveGame.Data
{
    /// <summary>
    /// The part of a user's save game that belongs to one addon
    /// </summary>
    public class AddonUserData : DataContainer
    {
    }
}
