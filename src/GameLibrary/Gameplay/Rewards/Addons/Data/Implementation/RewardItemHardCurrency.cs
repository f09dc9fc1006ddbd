/*
 * Fixed-quantity currency reward whose claim credits the wallet's "Hard" currency; quantity and
 * claim logic come from RewardItemCurrency.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data.Implementation
{
    using Core.Data;
    using Core.Data.Attributes;
    using Core.Data.Container;
    using Core.App;
    using Core.SaveGame.Data;

    using UnityEngine;

    [DataClass("Reward Item Hard Currency", 0u)]
	public sealed class RewardItemHardCurrency : RewardItemCurrency
	{
		public override string CurrencyName { get { return "Hard"; } }
	}
}
