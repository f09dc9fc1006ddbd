/*
 * One step of an upgrade track: the rank and performance it gives, and the Requirements that must
 * hold before it is paid.
 */
using System.Collections.Generic;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUpgrade
{
    [DataClass("ECDS 2017 - Runtime - Car Upgrade Level", 0)]
    public sealed class UpgradeLevel : DataContainer
    {
        #region ATTR
        [Data("Rank Increment", 0, 0)]
        public int RankIncrement;
        [Data("Performance", 0, 0)]
        public int Performance;

        [Child("Requirements", 0)]
        public List<Requirement> Requirements;
        #endregion

        #region METHODS
        /// <summary>
        /// Stops at the first unmet requirement, so later requirements are neither checked nor
        /// asked to notify. An empty list counts as fulfilled.
        /// </summary>
        public bool IsFullFilled(ECDS2017Wallet _theWallet, CarData _carData, bool _notify)
        {
            bool fullFilled = true;
            foreach (Requirement _requirement in this.Requirements)
            {
                if (!_requirement.IsFullFilled(_theWallet, _carData, _notify))
                {
                    fullFilled = false;
                    break;
                }
            }

            return fullFilled;
        }

        public bool Consume(ECDS2017Wallet _theWallet, CarData _carData)
        {
            // All checks run with notify set to true before anything is spent.
            if (this.IsFullFilled(_theWallet, _carData, true))
            {
                bool result = true;
                // There is no break, so every requirement is consumed even after one returns
                // false. The result is false if any of them returned false.
                foreach (Requirement _requirement in this.Requirements)
                {
                    if(!_requirement.Consume(_theWallet, _carData))
                    {
                        result = false;
                    }
                }

                return result;
            }

            return false;
        }
        #endregion
    }
}
