/*
 * Provides an empty, attribute-tagged addon data record for the world streamer addon.
 */
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.World.Streamer.Addons.Data
{

    #region CLASSES

    [DataClass("World Streamer Adddon Data")]
    public sealed class WorldStreamerAddonData : AddonData
    {

        #region CONSTRUCTOR

        public WorldStreamerAddonData() : base()
        { }

        #endregion

    }

    #endregion

}
