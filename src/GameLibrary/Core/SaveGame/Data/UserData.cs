using System;
using System.Collections.Generic;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Core.SaveGame.Data
{
    /// <summary>
    /// A user's save game: the wallet, one data block for each addon that registered one, and the save
    /// slots, the current one of which the game plays
    /// </summary>
    [DataClass("User Data")]
    public class UserData : DataContainer
    {
        #region data

        [Child("Wallet")]
        private UserWallet m_wallet = null;

        [Child("Addons")]
        private Dictionary<string, AddonUserData> m_addonData = null;

        [Child("Save Slots")]
        protected Dictionary<string, DataContainer> m_saveSlots = null;

        [Data("Current Slot", 0u, "0")]
        private string m_currentSlot = null;

        #endregion

        #region public properties

        public UserWallet Wallet
        {
            get { return m_wallet; }
            set { m_wallet = value; }
        }

        #endregion

        #region public methods

        public AddonUserData GetAddonData(string _token)
        {
            AddonUserData data;
            m_addonData.TryGetValue(_token, out data);
            return data;
        }

        public T GetCurrentSlot<T>() where T : DataContainer
        {
            DataContainer slot;
            m_saveSlots.TryGetValue(m_currentSlot, out slot);
            return slot as T;
        }

        /// <summary>
        /// Spends a currency, telling the wallet's listeners when there is not enough
        /// </summary>
        public bool PayWithCurrency(string _currency, uint _amount)
        {
            return Wallet != null && Wallet.HasOfCurrencyAtLeast(_currency, _amount, true) && Wallet.SpendOfCurrency(_currency, _amount);
        }

        /// <summary>
        /// Called once a saved user was read back
        /// </summary>
        public virtual void PostLoad()
        {
        }

        #endregion

        #region hooks

        /// <summary>
        /// The game's save slot class; none by default
        /// </summary>
        protected virtual DataContainer CreateSaveSlot()
        {
            return null;
        }

        protected override void DefaultPostInitWithPropertiesCustom()
        {
            foreach (var registered in PlugableUserData.Registered())
            {
                if (!m_addonData.ContainsKey(registered.Key))
                    m_addonData.Add(registered.Key, (AddonUserData)Activator.CreateInstance(registered.Value));
            }

            if (!m_saveSlots.ContainsKey(m_currentSlot))
            {
                var slot = CreateSaveSlot();
                if (slot != null)
                    m_saveSlots.Add(m_currentSlot, slot);
            }
        }

        #endregion
    }
}
