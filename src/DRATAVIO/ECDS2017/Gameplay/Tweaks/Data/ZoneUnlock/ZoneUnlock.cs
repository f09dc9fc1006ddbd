/*
 * Defines the base type for unlock conditions and the per-zone container that combines a list of
 * them. A zone counts as unlocked only when every listed requirement reports that it is met.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock
{
    /// <summary>
    /// Abstract base for the unlock conditions; each subclass supplies its own progress text and
    /// its own pass test.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Zone Requirement", 0u, 0u)]
    public abstract class Requirement : DataContainer
    {
        public abstract string GetDisplayString();

        public abstract bool IsFullilled();

        /// <summary>
        /// Looks up the UI backend addon by its token on the GameApp singleton and returns that
        /// addon's translation manager.
        /// </summary>
        protected GameLibrary.Core.UI.Localization.TranslationManager GetTranslationManager()
        {
            var backendAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
            return backendAddon.TranslationMgr;
        }
    }

    [DataClass("ECDS 2017 - Runtime - Zone Unlock Requirements", 0u, 0u)]
    public sealed class ZoneUnlockRequirement : DataContainer
    {
        [Data("ZoneId", 0u, ZoneType.INVALID, false, null, false, false, "")]
        public ZoneType ZoneId;

        /// <summary>
        /// The conditions for the zone in ZoneId; all of them have to pass.
        /// </summary>
        [Child("Requirements", 0u, false, false, false, false, false, false, "")]
        public List<Requirement> Requirements;

        public bool IsFullilled()
        {
            // Stops at the first condition that is not met. An empty list skips the loop and
            // returns true, so a zone with no requirements counts as unlocked.
            foreach (var requirement in this.Requirements)
            {
                if (!requirement.IsFullilled())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
