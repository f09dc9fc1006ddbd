/*
 * Walks the car configuration screen from a fresh boot: upgrading power and handling with Soft,
 * then buying, applying and leaving with a paint colour. ToCarConfig boots to the garage and taps
 * Next once, so each test starts on C03_CarConfig with the starting Soft balance, which the garage
 * tests show is 1000. Results are checked on the current slot's car data, on the wallet and on the
 * screen's labels.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
    public sealed class CarConfigTests : ScreensTest
    {
        private void ToCarConfig()
        {
            BootToGarage();
            Tap("Next");
            Assert.Equal(WindowId.C03_CarConfig, Current);
        }

        [Fact]
        public void J17_Upgrades_power_with_Soft_and_an_upgrade_point()
        {
            ToCarConfig();
            // One power upgrade costs 200 Soft, taking 1000 down to 800 and the speed level to 1;
            // the next upgrade is priced 400.
            Tap("PowerSoft");
            Assert.Equal(1, Slot.CurrentCarData.SpeedUpdadeLevel.StoredValue);
            Assert.Equal("800", Wallet.GetDisplayQuantityOfCurrency(ECDS2017Wallet.SOFT_CURRENCY_TOKEN));
            Assert.Equal("105/145", Text("C03_CarConfig/Rank"));
            Assert.Equal("2/4", Text("Power/CurrentLevel"));
            Assert.Equal("400", Text("PowerSoft/Price"));
        }

        /// <summary>
        /// The second upgrade takes an upgrade point: without one nothing is spent
        /// </summary>
        [Fact]
        public void An_upgrade_short_of_its_points_changes_nothing()
        {
            ToCarConfig();
            // The first handling upgrade also costs 200 Soft; the 0/1 counter shows no upgrade
            // point owned for the next one.
            Tap("HandlingSoft");
            Assert.Equal(1, Slot.CurrentCarData.HandlingUpgradeLevel.StoredValue);
            Assert.Equal("0/1", Text("Handling/Requisites/UpgradeRequirement(Clone)/Counter"));
            Tap("HandlingSoft");
            // The refused second tap leaves the level at 1 and Soft at 800.
            Assert.Equal(1, Slot.CurrentCarData.HandlingUpgradeLevel.StoredValue);
            Assert.Equal("800", Wallet.GetDisplayQuantityOfCurrency(ECDS2017Wallet.SOFT_CURRENCY_TOKEN));
        }

        [Fact]
        public void J18_Paints_the_car_buying_the_colour_and_confirms_leaving_with_an_unapplied_one()
        {
            ToCarConfig();
            Tap("WorkshopTab");
            // The buy button stays hidden until a colour is picked.
            Assert.False(Shown("Workshop/BuyPaint"));
            Tap("CarColor(Clone)");
            Assert.Equal("500", Text("BuyPaintButton/Price"));
            // The colour costs 500, taking 1000 down to 500, and becomes the selected colour.
            Tap("BuyPaintButton");
            Assert.Equal(CarColorType.GREY, Slot.CurrentCarData.SelectedCarColor);
            Assert.Equal("500", Wallet.GetDisplayQuantityOfCurrency(ECDS2017Wallet.SOFT_CURRENCY_TOKEN));
            Assert.False(Shown("Workshop/BuyPaint"));
            // the stock colour is owned: it can be applied, not bought
            Tap("CarColor(Clone)");
            Assert.True(Shown("Workshop/ApplyPaint"));
            // With a picked colour not applied, Next opens the confirm popup instead of leaving.
            Tap("Next");
            Assert.Equal(WindowId.B22_CustomizationConfirm, Windows.CurrentPopup.WindowId);
            Assert.True(Shown("B22_CustomizationConfirm/Apply"));
            Tap("Discard");
            // Discarding keeps the bought grey colour.
            Assert.Equal(CarColorType.GREY, Slot.CurrentCarData.SelectedCarColor);
            // the back key asks too
            Tap("CarColor(Clone)");
            Input.PressKey(KeyCode.Escape);
            // A frame lets the Escape press be handled before the popup is checked.
            Frames();
            Assert.Equal(WindowId.B22_CustomizationConfirm, Windows.CurrentPopup.WindowId);
            Tap("Discard");
            // With nothing pending, Next now leaves for the zone selection screen.
            Tap("Next");
            Assert.Equal(WindowId.A03_ModeSelectionZones, Current);
        }
    }
}
