using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Core.SaveGame.Data
{
    /// <summary>
    /// The part of a user's save game that belongs to one addon
    /// </summary>
    [DataClass("Addon User Data")]
    public class AddonUserData : DataContainer
    {
    }
}
