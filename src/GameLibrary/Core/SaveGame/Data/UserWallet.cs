using System;
using System.Collections.Generic;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Utils;
using UnityEngine.Events;

namespace GameLibrary.Core.SaveGame.Data
{
    /// <summary>
    /// The user's currencies: each with its amount, kept tamper-evident, and its cap
    /// </summary>
    [DataClass("User Wallet")]
    public class UserWallet : DataContainer
    {
        #region constants

        public const string HARD_CURRENCY_TOKEN = "Hard";
        public const string SOFT_CURRENCY_TOKEN = "Soft";

        #endregion

        #region events

        [Serializable]
        public class CurrencyChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class ShortOnCurrencyEvent : UnityEvent<string, uint>
        {
        }

        /// <summary>
        /// A currency's amount changed
        /// </summary>
        public CurrencyChangeEvent OnCurrencyChangeEvent = new CurrencyChangeEvent();

        /// <summary>
        /// A check that asked to notify found less than the required amount of a currency
        /// </summary>
        public ShortOnCurrencyEvent OnShortOnCurrencyEvent = new ShortOnCurrencyEvent();

        #endregion

        #region data

        [Child("Amounts")]
        private Dictionary<string, CryptedData<int>> m_amounts = null;

        [Child("Caps")]
        private Dictionary<string, uint> m_caps = null;

        #endregion

        #region public methods

        /// <summary>
        /// Adds a currency the wallet does not hold yet, with its initial amount and its cap
        /// </summary>
        public void AddNewCurrencyTypeWithInitialAmount(string _currency, int _initialAmount, uint _maxAmount)
        {
            if (HasCurrencyType(_currency))
                return;

            m_amounts.Add(_currency, new CryptedData<int>((int)Math.Min(Math.Max(_initialAmount, 0), _maxAmount)));
            m_caps.Add(_currency, _maxAmount);
        }

        public bool HasCurrencyType(string _currency)
        {
            return m_amounts.ContainsKey(_currency);
        }

        /// <summary>
        /// Adds to a currency, up to its cap
        /// </summary>
        public bool EarnOfCurrency(string _currency, uint _amount)
        {
            if (!HasCurrencyType(_currency))
                return false;

            long amount = Math.Min((long)AmountOf(_currency) + _amount, m_caps[_currency]);
            m_amounts[_currency].StoredValue = (int)amount;
            OnCurrencyChangeEvent.Invoke(_currency);
            return true;
        }

        /// <summary>
        /// Takes from a currency; false, and nothing taken, when there is not enough
        /// </summary>
        public bool SpendOfCurrency(string _currency, uint _amount)
        {
            if (!HasOfCurrencyAtLeast(_currency, _amount))
                return false;

            m_amounts[_currency].StoredValue = (int)(AmountOf(_currency) - _amount);
            OnCurrencyChangeEvent.Invoke(_currency);
            return true;
        }

        /// <summary>
        /// True when the wallet holds at least _amount of the currency; when not and _notify is set,
        /// OnShortOnCurrencyEvent tells the currency and the required amount
        /// </summary>
        public bool HasOfCurrencyAtLeast(string _currency, uint _amount, bool _notify = false)
        {
            bool hasEnough = HasCurrencyType(_currency) && AmountOf(_currency) >= _amount;
            if (!hasEnough && _notify)
                OnShortOnCurrencyEvent.Invoke(_currency, _amount);
            return hasEnough;
        }

        public string GetDisplayQuantityOfCurrency(string _currency)
        {
            return HasCurrencyType(_currency) ? AmountOf(_currency).ToString() : "0";
        }

        #endregion

        #region helpers

        private uint AmountOf(string _currency)
        {
            return (uint)Math.Max(m_amounts[_currency].StoredValue, 0);
        }

        #endregion
    }
}
