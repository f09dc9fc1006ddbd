/*
 * Reward that bundles child rewards and claims them in list order, removing each one from Rewards
 * once it pays out.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data.Implementation
{
	using Core.Data;
	using Core.Data.Attributes;
	using Core.Data.Container;
	using Core.App;
	using Core.SaveGame.Data;

	using UnityEngine;

	using System.Collections.Generic;

	[DataClass("Reward Item Mistery Box", 0u)]
	public sealed class RewardItemMisteryBox : RewardItem
	{
		[Child("Rewards")]
		public	List<RewardItem>	Rewards;

        /// <summary>
        /// Counts the children not yet claimed, so the value shrinks as claims succeed.
        /// </summary>
        public int Quantity { get { return Rewards.Count; } }
		
        internal override bool ClaimImpl(UserWallet _wallet, bool _doubleQuantity)
        {
            // Iterates over a copy because Rewards changes inside the loop; if a child fails, the
            // ones already claimed stay removed and the rest remain.
            foreach (var reward in Rewards.ToArray())
            {
                if (reward.ClaimImpl(_wallet, _doubleQuantity) == false)
                {
                    return false;
                }

                Rewards.Remove(reward);
            }

            return true;
        }
    }
}
