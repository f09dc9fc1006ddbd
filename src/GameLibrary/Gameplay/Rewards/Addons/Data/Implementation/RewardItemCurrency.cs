/*
 * Fixed-quantity reward that credits the wallet under the currency name its subclass supplies,
 * doubling the amount when asked; ClaimImpl returns true after the credit.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data.Implementation
{
    using UnityEngine;

    using Core.Data;
    using Core.Data.Attributes;
    using Core.Data.Container;
    using Core.App;
    using Core.SaveGame.Data;


    [DataClass("Reward Item Currency", 0u)]
    public abstract class RewardItemCurrency : RewardItemFixQuantity
    {
        public abstract string CurrencyName { get; }

        internal override bool ClaimImpl(UserWallet _wallet, bool _doubleQuantity)
        {
            _wallet.EarnOfCurrency(CurrencyName, ComputeQuantity(_doubleQuantity));
            return true;
        }
    }
}
