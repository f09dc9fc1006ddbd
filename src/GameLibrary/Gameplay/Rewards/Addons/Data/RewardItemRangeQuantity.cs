/*
 * Reward base whose amount is Quantity, doubled when asked, times a random whole multiplier from
 * MinMultiplier to MaxMultiplier.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data
{
    using UnityEngine;

    using Core.Data;
    using Core.Data.Attributes;
    using Core.Data.Container;
    using Core.App;
    using Core.SaveGame.Data;

    using System;

    [DataClass("Reward Item Range Quantity", 0u)]
	public abstract class RewardItemRangeQuantity : RewardItem
	{
		[Data(name:"Min Multiplier", defaultValue:1)]	public	uint		MinMultiplier;
		[Data(name:"Max Multiplier", defaultValue:2)]	public	uint		MaxMultiplier;
        [Data(name:"Quantity", defaultValue:50)]		public	uint		Quantity;

        protected uint ComputeQuantity(bool _doubleQuantity)
        {
            // Random.Range with ints excludes its upper bound, hence the + 1; the defaults 50, 1
            // and 2 give 50 or 100, or 100 or 200 when doubled.
            return (_doubleQuantity ? Quantity * 2 : Quantity) * (uint)UnityEngine.Random.Range((int)MinMultiplier, (int)MaxMultiplier + 1);  //  Max included
        }
    }
}
