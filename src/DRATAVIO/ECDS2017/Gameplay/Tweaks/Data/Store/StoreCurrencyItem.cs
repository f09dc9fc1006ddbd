/*
 * Base for store currency entries: an Amount and an Order number, shared by the hard and soft
 * currency items.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store
{
    [DataClass("ECDS 2017 - Runtime - Store Currency Item", 0)]
    public abstract class StoreCurrencyItem : DataContainer
    {
        [Data("Amount", 0, 0)]
        public uint Amount;
        [Data("Order", 0, 0)]
        public int Order;
    }
}
