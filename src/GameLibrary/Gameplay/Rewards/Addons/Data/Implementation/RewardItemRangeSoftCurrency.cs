/*
 * Range-quantity currency reward that credits the wallet's "Soft" currency; the random multiplier
 * and the doubling come from RewardItemRangeQuantity.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data.Implementation
{
    using Core.Data;
    using Core.Data.Attributes;
    using Core.Data.Container;
    using Core.App;
    using Core.SaveGame.Data;

    using UnityEngine;

    using System;

    [DataClass("Reward Item Range Soft Currency", 0u)]
    public sealed class RewardItemRangeSoftCurrency : RewardItemRangeCurrency
    {
        public override string CurrencyName { get { return "Soft"; } }
    }
}
