/*
 * Holds the tuning for unlocking one car: the car id and a list of price options, each a
 * Requirement keyed by price type. Each method picks the first Requirement whose PriceId matches,
 * then either reads its Amount or forwards the call to it with CarId, so any duplicate price type
 * after the first is never used.
 */
using System.Collections.Generic;
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarUnlock
{
    [DataClass("ECDS 2017 - Runtime - Car Unlock Requirements", 0)]
    public sealed class CarUnlockRequirement : DataContainer
    {
        #region ATTR
        [Data("CarId", 0, CarType.INVALID)]
        public CarType CarId;

        [Child("Requirements", 0)]
        public List<Requirement> Requirements;
        #endregion

        #region METHODS
        public uint GetPrice(PriceType _priceId)
        {
            // A price type with no match gives 0 instead of an error, so a missing price type and
            // an Amount of 0 look the same to the caller.
            Requirement _requirement = this.Requirements.FirstOrDefault(_item => _item.PriceId == _priceId);
            return (uint)((_requirement == null) ? 0 : _requirement.Amount);
        }
        public bool CanPurchase(PriceType _priceId)
        {
            Requirement _requirement = this.Requirements.FirstOrDefault(_item => _item.PriceId == _priceId);
            return ((_requirement != null) && _requirement.CanPurchase(this.CarId));
        }
        public bool Purchase(PriceType _priceId, string _price, string _priceDiscount)
        {
            Requirement _requirement = this.Requirements.FirstOrDefault(_item => _item.PriceId == _priceId);
            return ((_requirement != null) && _requirement.Purchase(this.CarId, _price, _priceDiscount));
        }
        #endregion
    }
}
