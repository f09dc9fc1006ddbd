/*
 * Empty base DataContainer that addon data types extend; backend addons produce it through
 * CreateAddonData.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Data.Serialization.Interfaces;

namespace GameLibrary.Core.Addons.Data
{
    [DataClass("Addon Data")]
    public class AddonData : DataContainer
    {
    }
}
