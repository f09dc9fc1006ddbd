using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

using GameLibrary.Core.Utils;

using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Gameplay.Tweaks.Data;

namespace DRATAVIO.ECDS2017.SaveGame.Data
{
    /// <summary>
    /// Defines one zone. Mainly to store state
    /// </summary>
    [DataClass("Extreme 2017 Zone Data")]
    public sealed class ZoneData : DataContainer
    {
        /// <summary>
        /// The zone type.
        /// </summary>
        [Data("Zone Type", 0u, ZoneType.INVALID)]
        public ZoneType ZoneType;

        /// <summary>
        /// When provided will indicate if the zone is owned or not.
        /// </summary>
        [Data("Owned", 0u, false)]
        public CryptedData<bool> Owned;

        /// <summary>
        /// Flag to show zone unlocking window.
        /// </summary>
        [Data("Needs To Show Unlock", 0u, false)]
        public bool NeedsToShowUnlock;
    }
}
