/*
 * Store entry for a soft currency amount that also carries its price in hard currency.
 */
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store.Implementation
{
    [DataClass("ECDS 2017 - Runtime - Store Soft Currency Item", 0)]
    public sealed class StoreSoftCurrencyItem : StoreCurrencyItem
    {
        #region ATTR
        [Data("Hard Currency Price", 0, 0)]
        public uint HardCurrencyPrice;
        #endregion
    }
}
