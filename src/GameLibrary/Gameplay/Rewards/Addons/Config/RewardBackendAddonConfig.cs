/*
 * Unity asset, created from the Create menu, that holds the reward backend addon's settings: a
 * spawner reference, four events and two slot counts that default to 4 and 3. CreateAddon builds a
 * RewardBackendAddon from this config, which is also the type GetAddonType reports.
 */
namespace GameLibrary.Gameplay.Rewards.Addons.Config
{
    using Core.Addons;
    using Core.Addons.Config;

    using System;

    using UnityEngine;
    using UnityEngine.Events;

    [CreateAssetMenu(menuName = "Game Library/Addons/Reward/Backend")]
    public sealed class RewardBackendAddonConfig : BackendAddonConfig
    {
        public RewardSpawner    SpawnManager;

        public RewardEvent	    OnPickUpEvent =         new RewardEvent();
        public RewardEvent	    OnStartUnlockEvent =    new RewardEvent();
        public RewardEvent	    OnEndUnlockEvent =      new RewardEvent();
        public RewardEvent	    OnGachaExpiredEvent =   new RewardEvent();

        public int	            AvailableQueueSlots =	4;
        public int	            AvailableUnlockSlots =	3;

        public override Type GetAddonType{get{return typeof(RewardBackendAddon);}}

        public override int Ring { get { return 2; } }

        public override Addon CreateAddon()
        {
            return new RewardBackendAddon(this);
        }

        /// <summary>
        /// A concrete non-generic UnityEvent subclass, so Unity can serialize the events and show
        /// them in the Inspector.
        /// </summary>
        [Serializable]
        public class RewardEvent : UnityEvent{}
    }
}
