/*
 * Reward item that grants car blueprints: claiming credits the wallet with Type, using a quantity
 * that ComputeQuantity derives from the doubling flag. Returns true only when the wallet is an
 * ECDS2017Wallet and EarnCarBlueprint succeeds; any other wallet type gives false with nothing
 * credited.
 */
using System;
//
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
//
using GameLibrary.Gameplay.Rewards.Addons.Data;
//
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

namespace DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation
{
    [DataClass("Extreme 2017 Reward Item Car Blueprint")]
    public sealed class RewardItemCarBlueprint : RewardItemFixQuantity
    {
        //From Api
        [Data("Car Type")] public CarType Type = CarType.INVALID;
        //[End]

        #region RewardItem override

        internal override bool ClaimImpl(UserWallet _wallet, bool _doubleQuantity)
        {
            var wallet = _wallet as ECDS2017Wallet;

            if (wallet != null)
            {
                if (wallet.EarnCarBlueprint(Type, ComputeQuantity(_doubleQuantity)))
                {
                    return true;
                }
            }
            else
            {
                //nasty bug!
            }

            return false;
        }

        #endregion
    }
}
