/*
 * Gacha variant of the reward unlocker. It overrides when a reward can be claimed or paid for, and
 * reads currency prices straight from the reward without the tweaks conversion the base unlocker
 * applies.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data
{
	using Core.Data;
	using Core.Data.Attributes;
	using Core.App;
	using Core.SaveGame.Data;

	using UnityEngine;

	[DataClass("Gacha Unlocker", 0u)]
	public sealed class GachaUnlocker : RewardUnlocker
	{
		[Data(name:"UserIdData", defaultValue:0)]
		public int	                UserIdData;
		
		/// <summary>
		/// &amp;&amp; binds tighter than ||, so this reads (not yet claimed and no TIME flag) or
		/// pending time above zero; e.g. flags TIME with 30 s pending gives true.
		/// </summary>
		public override bool	            CanBeClaim 		        => 	!m_isAlreadyClaim && (Reward.UnLockedWith & RewardItem.UnlockType.TIME) == 0 || m_pendindTime.Ticks > 0;
		/// <summary>
		/// Unlike the base unlocker, currency use here needs CanBeClaim to be true, not false.
		/// </summary>
		public override bool                CanUseSoftCurrency      =>  CanBeClaim && (Reward.UnLockedWith & RewardItem.UnlockType.SOFT_CURRENCY) != 0 && RequiredSoftCurrency2Unlock != 0;
		public override bool                CanUseHardCurrency      =>  CanBeClaim && (Reward.UnLockedWith & RewardItem.UnlockType.HARD_CURRENCY) != 0 && RequiredHardCurrency2Unlock != 0;

        public override uint RequiredSoftCurrency2Unlock
        {
            get
            {
                if ((Reward.UnLockedWith & RewardItem.UnlockType.SOFT_CURRENCY) == 0)
                {
                    return 0;
                }

                return Reward.RequiredSoftCurrency2Unlock;
            }
        }
        public override uint RequiredHardCurrency2Unlock
        {
            get
            {
                if ((Reward.UnLockedWith & RewardItem.UnlockType.HARD_CURRENCY) == 0)
                {
                    // Without the flag the hard price is uint.MaxValue, while the soft price above
                    // falls back to 0.
                    return uint.MaxValue;
                }

                return Reward.RequiredHardCurrency2Unlock;
            }
        }
    }
}
