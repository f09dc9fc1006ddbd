/*
 * Holds the zone-unlock requirement types that read the current user's ECDS2017Slot through the
 * GameApp singleton. One type checks whether a single car, picked by CarType, is owned. The other
 * seven compare one owned-car count on the slot with a Quantity threshold and show progress as
 * "owned/required". Each slot read first checks that the singleton is valid and that a slot came
 * back. If either check fails, IsFullilled returns false and the count types' GetDisplayString
 * returns an empty string. The slot is fetched again on every call, so the results follow the save
 * data at the moment of the call.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Utils;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock.Implementation
{

    /// <summary>
    /// Requirement that is met only when the current slot marks the car in CarId as owned.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Own Specific Car Requirement", 0u, 0u)]
    public sealed class OwnSpecificCarRequirement : Requirement
    {
        /// <summary>
        /// The car whose ownership is checked; the same value picks the display name.
        /// </summary>
        [Data("Car Id", 0u, CarType.INVALID, false, null, false, false, "")]
        public CarType CarId;

        public override string GetDisplayString()
        {
            // Gets its text from CarInfo alone and never reads the save slot, so the label stays
            // the same whether the car is owned or not.
            return CarInfo.GetDisplayName(this.CarId);
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // The null check has to come first so that GetCarData is never called on a missing
                // slot. The short-circuit && gives that order, and the requirement passes only
                // when the car's Owned flag has a stored value of true.
                if (currentSlot != null && currentSlot.GetCarData(this.CarId).Owned.StoredValue)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Threshold on the slot's total owned-car count, with no filter by car category.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedCarCountRequirement : Requirement
    {
        /// <summary>
        /// Minimum number of cars the slot must own for the requirement to pass.
        /// </summary>
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            // The guard runs before UserMgr is touched, because the Instance chain is only read
            // once the singleton reports that it is valid.
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    // Gives progress as owned over required; for example, 3 owned cars with
                    // Quantity 5 give "3/5".
                    return string.Format("{0}/{1}", currentSlot.OwnedCarCount, this.Quantity);
                }
            }

            // Returned when there is no valid app or no slot, so callers get empty text instead of
            // a progress figure.
            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // The comparison includes the threshold, so Quantity 5 passes at exactly 5 owned.
                // A Quantity of 0 passes for any existing slot whose count is zero or more.
                if (currentSlot != null && currentSlot.OwnedCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Same pattern as the total-count requirement, but it reads OwnedClassicCarCount from the
    /// slot.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total Classic Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedClassicCarCountRequirement : Requirement
    {
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    // For example, 1 classic car owned with Quantity 2 shows "1/2".
                    return string.Format("{0}/{1}", currentSlot.OwnedClassicCarCount, this.Quantity);
                }
            }

            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // Fails without a slot, and otherwise passes once the classic count reaches
                // Quantity.
                if (currentSlot != null && currentSlot.OwnedClassicCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Same pattern as the total-count requirement, but it reads OwnedElectricCarCount from the
    /// slot.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total Electric Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedElectricCarCountRequirement : Requirement
    {
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    return string.Format("{0}/{1}", currentSlot.OwnedElectricCarCount, this.Quantity);
                }
            }

            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // For example, Quantity 2 with 2 electric cars owned passes, and with 1 it fails.
                if (currentSlot != null && currentSlot.OwnedElectricCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Same pattern as the total-count requirement, but it reads OwnedHyperCarCount from the slot.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total Hyper Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedHyperCarCountRequirement : Requirement
    {
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    return string.Format("{0}/{1}", currentSlot.OwnedHyperCarCount, this.Quantity);
                }
            }

            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // The display text and this test read the same count property, so the "n/m" text
                // reaches m exactly when this test turns true.
                if (currentSlot != null && currentSlot.OwnedHyperCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Same pattern as the total-count requirement, but it reads OwnedLightWeightCarCount from the
    /// slot.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total Lightweight Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedLightWeightCarCountRequirement : Requirement
    {
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    return string.Format("{0}/{1}", currentSlot.OwnedLightWeightCarCount, this.Quantity);
                }
            }

            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // Passes only when a slot exists and its lightweight count is at least Quantity.
                if (currentSlot != null && currentSlot.OwnedLightWeightCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Same pattern as the total-count requirement, but it reads OwnedOffRoadCarCount from the
    /// slot.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total OffRoad Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedOffRoadCarCountRequirement : Requirement
    {
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    return string.Format("{0}/{1}", currentSlot.OwnedOffRoadCarCount, this.Quantity);
                }
            }

            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // Passes only when a slot exists and its off-road count is at least Quantity.
                if (currentSlot != null && currentSlot.OwnedOffRoadCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Same pattern as the total-count requirement, but it reads OwnedSportCarCount from the slot.
    /// </summary>
    [DataClass("ECDS 2017 - Runtime - Total Sport Car Count Requirement", 0u, 0u)]
    public sealed class TotalOwnedSportCarCountRequirement : Requirement
    {
        [Data("Quantity", 0u, 0, false, null, false, false, "")]
        public int Quantity;

        public override string GetDisplayString()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                if (currentSlot != null)
                {
                    // For example, 4 sport cars owned with Quantity 3 show "4/3", because the
                    // owned count is not capped at the target.
                    return string.Format("{0}/{1}", currentSlot.OwnedSportCarCount, this.Quantity);
                }
            }

            return string.Empty;
        }

        public override bool IsFullilled()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var currentSlot = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
                // Passes only when a slot exists and its sport count is at least Quantity.
                if (currentSlot != null && currentSlot.OwnedSportCarCount >= this.Quantity)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
