/*
 * Customizes the user save record. After base setup, a new user gets an ECDS2017Wallet if none was
 * set, and each save slot is created as an ECDS2017Slot. After a load, each slot runs its own
 * post-load pass. CheckGameValues checks every slot and returns true if any slot's check returned
 * true.
 */
using UnityEngine;

using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame;
using GameLibrary.Core.SaveGame.Data;

using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

namespace DRATAVIO.ECDS2017.SaveGame.Data
{
    /// <summary>
    /// Define a custom SaveGame USER
    /// </summary>
    [DataClass("Extreme 2017 USER")]
    public sealed class ECDS2017User : UserData
    {
        protected override void DefaultPostInitWithPropertiesCustom()
        {
            // Base setup runs first, and the wallet is created only if that left Wallet null.
            base.DefaultPostInitWithPropertiesCustom();

            // PATCH
            if (Wallet == null)
            {
                Wallet = new ECDS2017Wallet();
            }
        }

        protected override DataContainer CreateSaveSlot()
        {
            return new ECDS2017Slot();
        }

        public override void PostLoad()
        {
            base.PostLoad();

            // The foreach casts each entry to ECDS2017Slot, so the slots are expected to be ones
            // made by CreateSaveSlot; an entry of another type would throw here.
            foreach (ECDS2017Slot saveSlot in m_saveSlots.Values)
            {
                saveSlot.PostLoad();
            }
        }

        public bool CheckGameValues(ECDS2017TweaksData _tweaksData, AvailableCars _cars, AvailableCarColors _carColors)
        {
            bool returnValue = false;

            // There is no early exit, so every slot is checked even after one has returned true.
            foreach (DataContainer container in m_saveSlots.Values)
            {
                ECDS2017Slot slot = container as ECDS2017Slot;
                if(slot.CheckGameValues(_tweaksData, _cars, _carColors))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }
    }
}
