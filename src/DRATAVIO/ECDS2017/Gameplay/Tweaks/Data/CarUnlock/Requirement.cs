/*
 * Checks and pays one price option for unlocking a car against the current user's wallet.
 * CanPurchase and Purchase both return false when there is no valid GameApp instance. Otherwise
 * they pick the wallet currency from PriceId: one of two fixed currency names, or the blueprint
 * currency derived from the car id. Purchase sends every case through PurchaseWithCurrency, which
 * checks the balance, spends Amount and then records the car in the current save slot.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUnlock
{
    [DataClass("ECDS 2017 - Runtime - Car Unlock Requirement Condition", 0)]
    public sealed class Requirement : DataContainer
    {
        #region ATTR
        [Data("PriceId", 0, PriceType.INVALID)]
        public PriceType PriceId;

        [Data("Amount", 0, 0u)]
        public uint Amount;
        #endregion
        
        #region METHODS
        public bool CanPurchase(CarType _carId)
        {
            if (!Singleton<GameApp>.IsInstanceValid)
            {
                return false;
            }

            UserData _theUser = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser;
            switch(this.PriceId)
            {
                case PriceType.SOFT_CURRENCY:
                    // The third argument is false in this check, while the purchase path passes
                    // true. Any PriceId outside the three cases falls through to false.
                    return (_theUser.Wallet.HasOfCurrencyAtLeast("Soft", this.Amount, false));
                case PriceType.HARD_CURRENCY:
                    return (_theUser.Wallet.HasOfCurrencyAtLeast("Hard", this.Amount, false));
                case PriceType.BLUEPRINT:
                    return (_theUser.Wallet.HasOfCurrencyAtLeast(ECDS2017Wallet.GetBlueprintCurrencyName(_carId), this.Amount, false));
            }

            return false;
        }
        public bool Purchase(CarType _carId, string _price, string _priceDiscount)
        {
            if (!Singleton<GameApp>.IsInstanceValid)
            {
                return false;
            }

            UserData _theUser = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser;
            ECDS2017Slot _currentSlot = _theUser.GetCurrentSlot<ECDS2017Slot>();
            ECDS2017Wallet _theWallet = _theUser.Wallet as ECDS2017Wallet;
            switch ( this.PriceId )
            {
                case PriceType.SOFT_CURRENCY:
                    return (PurchaseWithCurrency(_carId, _theWallet, _currentSlot, "Soft", _price, _priceDiscount));
                case PriceType.HARD_CURRENCY:
                    return (PurchaseWithCurrency(_carId, _theWallet, _currentSlot, "Hard", _price, _priceDiscount));
                case PriceType.BLUEPRINT:
                    // Only the blueprint price string is split, and the text after the first '/'
                    // is passed on, so "a/b" gives "b". A string with no '/' makes the [1] index
                    // throw.
                    return (PurchaseWithCurrency(_carId, _theWallet, _currentSlot, ECDS2017Wallet.GetBlueprintCurrencyName(_carId), _price.Split('/')[1], _priceDiscount));
            }

            return false;
        }
        
        private bool PurchaseWithCurrency(CarType _carId, ECDS2017Wallet _theWallet, ECDS2017Slot _theSlot, string _currencyType, string _price, string _priceDiscount)
        {
            // The && stops at the first false, so nothing is spent when the balance is short, and
            // PurchaseCar is not called when spending fails.
            if (_theWallet.HasOfCurrencyAtLeast(_currencyType, this.Amount, true)
                && _theWallet.SpendOfCurrency(_currencyType, this.Amount))
            {
                if (_theSlot.PurchaseCar(_carId, _currencyType, _price, _priceDiscount))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
