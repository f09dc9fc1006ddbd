using System;
using System.Collections.Generic;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.OnLine.Time.Addons.Config
{
    [CreateAssetMenu(menuName = "Game Library/Addons/Time Manager/Backend")]
    public sealed class TimeManagerBackendAddonConfig : BackendAddonConfig
    {
        /// <summary>
        /// Raised with (true, time) when a server answered, (false, time) for the local clock and the ticks
        /// </summary>
        [Serializable]
        public class TimeReceivedEvent : UnityEvent<bool, DateTime>
        {
        }

        #region settings

        /// <summary>The servers, asked in this order; the local clock is asked last</summary>
        public List<ServerCFG> ServerList = new List<ServerCFG>();
        public float TimeoutInSeconds = 5f;
        /// <summary>The least time between two syncs</summary>
        public float CheckDelayInSeconds = 10f;
        public bool AutoSyncTime = true;
        public int AutoSyncIntervalInSeconds = 300;
        public bool AutoTickTime = true;
        public int AutoTickIntervalInSeconds = 1;

        #endregion

        #region events

        public TimeReceivedEvent OnTimeReceivedEvent = new TimeReceivedEvent();
        public UnityEvent OnReachableOnlineTimeEvent = new UnityEvent();
        public UnityEvent OnNoReachableOnlineTimeEvent = new UnityEvent();

        #endregion

        public override Type GetAddonType { get { return typeof(TimeManagerBackendAddon); } }

        public override Addon CreateAddon()
        {
            return new TimeManagerBackendAddon(this);
        }
    }
}
