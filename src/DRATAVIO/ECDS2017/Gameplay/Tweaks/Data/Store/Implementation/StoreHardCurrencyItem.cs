/*
 * Store entry for a hard currency amount. It adds no fields to StoreCurrencyItem.
 */
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store.Implementation
{
    [DataClass("ECDS 2017 - Runtime - Store Hard Currency Item", 0)]
    public sealed class StoreHardCurrencyItem : StoreCurrencyItem
    {
    }
}
