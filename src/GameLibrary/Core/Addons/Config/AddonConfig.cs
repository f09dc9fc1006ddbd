/*
 * ScriptableObject settings for one addon: its name, ring, addon type and factory, plus
 * OnAddonEventData, a base payload that reports the owning addon's name.
 */
using System;
using GameLibrary.Core.Addons.Interfaces;
using UnityEngine;

namespace GameLibrary.Core.Addons.Config
{
    public abstract class AddonConfig : ScriptableObject
    {
        /// <summary>
        /// Removes "AddonConfig" from the runtime class name, so a MyAddonConfig subclass is named
        /// "My".
        /// </summary>
        public virtual string AddonName => this.GetType().Name.Replace("AddonConfig", string.Empty);

        public abstract int Ring { get; }
        public abstract Type GetAddonType { get; }

        public bool InitializeOnLoad = true;

        public abstract Addon CreateAddon();

        public class OnAddonEventData
        {
            protected Addon m_owner;

            public OnAddonEventData(Addon _owner)
            {
                m_owner = _owner;
            }

            public string PlatformName => m_owner.AddonConfig.AddonName;
        }
    }
}
