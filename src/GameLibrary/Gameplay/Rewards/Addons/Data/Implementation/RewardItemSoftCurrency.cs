/*
 * Fixed-quantity currency reward whose claim credits the wallet's "Soft" currency with Quantity,
 * or with twice that when doubling is requested.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data.Implementation
{
    using Core.Data;
    using Core.Data.Attributes;
    using Core.Data.Container;
    using Core.App;
    using Core.SaveGame.Data;

    using UnityEngine;


    [DataClass("Reward Item Soft Currency", 0u)]
    public sealed class RewardItemSoftCurrency : RewardItemCurrency
	{
		public override string CurrencyName 
        { 
            get 
            { 
                return "Soft"; 
            } 
        }
    }
}
