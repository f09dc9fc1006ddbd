/*
 * Abstract serializable reward definition. Its data fields say how the reward is shown and which
 * unlock methods and prices apply, and subclasses decide what a claim gives. Claim takes the
 * current user's wallet from the GameApp singleton and hands it to ClaimImpl. It returns false
 * when no app instance exists or when the subclass reports failure.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Data
{
    using Core.Data;
    using Core.Data.Container;
    using Core.Data.Attributes;
    using Core.App;
    using Core.SaveGame.Data;
    using Core.Utils;

    using System;

    [DataClass("Reward Item", 0u)]	//	Reward Item is NOT a proxy! it is a data
    public abstract class RewardItem : DataContainer
    {
        /// <summary>
        /// These are flags, so one reward can combine unlock methods; e.g. TIME | HARD_CURRENCY = 5
        /// lets either the timer or a hard-currency payment unlock it.
        /// </summary>
        [Flags]
        public enum UnlockType
        {
            TIME					=	1 << 0,
            SOFT_CURRENCY			=	1 << 1,
            HARD_CURRENCY			=	1 << 2,
            VIDEO					=	1 << 3,
            VIDEO_SKIP_TIME			=	1 << 4,
            VIDEO_DOUBLE_MULTIPLIER	=	1 << 5,
        }

        [Data(name:"Analytics Id", defaultValue:-1)]						public	int			        AnalyticsId;
        [Data(name:"Spawn Point Id", defaultValue:-1)]					public	int			        SpawnPointId;
        [Data(name:"Visual Representation", defaultValue:0)]			public	int			        VisualRepresentation;
        [Data(name:"Is Visible", defaultValue:true)]			            public	bool		        IsVisible;
        /// <summary>
        /// By default a reward unlocks by time only.
        /// </summary>
        [Data(name:"UnLocked with", defaultValue:UnlockType.TIME)]	public  UnlockType          UnLockedWith;
        [Data(name:"Required Time to Unlock IN Seconds",  defaultValue:60)]
                                                        public	int			        RequiredTime2UnlockInSeconds;
        [Data(name:"Required Soft Currency to Unlock",  defaultValue:1)]
                                                        public	uint				RequiredSoftCurrency2Unlock;
        [Data(name:"Required Hard Currency to Unlock",  defaultValue:1)]
                                                        public	uint		        RequiredHardCurrency2Unlock;

        internal bool Claim(bool _doubleQuantity)
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                if (ClaimImpl(Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.Wallet, _doubleQuantity))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Implementations credit the given wallet, and _doubleQuantity asks for twice the amount;
        /// returning false makes Claim fail.
        /// </summary>
        internal abstract bool ClaimImpl(UserWallet _wallet, bool _doubleQuantity);
    }
}
