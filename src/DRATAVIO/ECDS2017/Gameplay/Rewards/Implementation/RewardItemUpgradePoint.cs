/*
 * Reward item that grants upgrade points: claiming maps Type to one of three named wallet
 * currencies and earns the quantity that ComputeQuantity derives from the doubling flag. INVALID
 * or any other type returns false without touching the wallet.
 */
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Gameplay.Rewards.Addons.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

namespace DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation
{
    [DataClass("Extreme 2017 Reward Item Upgrade Point")]
    public sealed class RewardItemUpgradePoint : RewardItemFixQuantity
    {
        //From Api
        [Data("Type")] public UpgradeType Type = UpgradeType.INVALID;
        //[End]

        #region RewardItemFixQuantity Override

        internal override bool ClaimImpl(UserWallet _wallet, bool _doubleQuantity)
        {
            // The wallet is credited by currency name, so these three strings are what link each
            // upgrade type to its balance.
            switch (Type)
            {
                case UpgradeType.BRAKE: return _wallet.EarnOfCurrency("Upgrade Point Brake", ComputeQuantity(_doubleQuantity));
                case UpgradeType.HANDLING: return _wallet.EarnOfCurrency("Upgrade Point Handling", ComputeQuantity(_doubleQuantity));
                case UpgradeType.POWER: return _wallet.EarnOfCurrency("Upgrade Point Power", ComputeQuantity(_doubleQuantity));
            }

            return false;
        }

        #endregion
    }
}
