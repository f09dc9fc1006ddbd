/*
 * Checks the garage from a fresh boot: the first scene, browsing the cars, buying one with Soft,
 * switching profiles and the locked-car view. Each test starts with BootToGarage on the starting
 * car, Maxi5, with 1000 Soft, as the purchase's 800 price and 200 balance show. Slot and Wallet
 * follow the current user, which lets the profile test see a newly added user's new-game state.
 */
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.UI.Garage;
using GameLibrary.Core.UI.Windows.Database;
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
    public sealed class GarageTests : ScreensTest
    {
        /// <summary>
        /// The current wallet's Soft balance as displayed text.
        /// </summary>
        private string Soft
        {
            get { return Wallet.GetDisplayQuantityOfCurrency(ECDS2017Wallet.SOFT_CURRENCY_TOKEN); }
        }

        [Fact]
        public void J14_Boots_through_splash_and_loading_into_the_garage_scene()
        {
            BootToGarage();
            Assert.False(Windows.IsLoadingWindowShown);
            Assert.NotNull(Object.FindObjectOfType<GarageStandCarSelector>());
            Assert.Equal("Maxi5", Text("C02_Garage/CarName"));
        }

        [Fact]
        public void J15_Browses_the_cars_in_the_garage()
        {
            BootToGarage();
            Tap("Right");
            // Right moves one car on from the starting Maxi5.
            Assert.Equal(CarType.SC02_SUPERLIGHT, Slot.SelectedCarType);
            Assert.Equal("Superlight", Text("C02_Garage/CarName"));
            Tap("Left");
            Tap("Left");
            // The first Left returns to Maxi5 and the second moves past it to the Boxer.
            Assert.Equal(CarType.SUV04_BOXER, Slot.SelectedCarType);
        }

        [Fact]
        public void J16_Buys_a_car_with_Soft_then_celebrates_and_keeps_it()
        {
            BootToGarage();
            Tap("Right");
            Tap("BuySoft");
            Assert.True(Slot.GetCarData(CarType.SC02_SUPERLIGHT).Owned.StoredValue);
            // The 800 price takes 1000 down to 200, and two of the twelve cars are now owned.
            Assert.Equal("200", Soft);
            Assert.Equal("2/12", Text("C02_Garage/Count"));
            Assert.Equal(WindowId.C04_CarPurchaseConfirmation, Windows.CurrentPopup.WindowId);
            // Celebrate stays disabled while the confirmation plays; Return shows within 100 host
            // steps.
            Assert.False(Button("Celebrate").interactable);
            Assert.True(Host.RunUntil(() => Shown("C04_CarPurchaseConfirmation/Return"), 100));
            Frames();
            Tap("Return");
            Assert.Null(Windows.CurrentPopup);
            // Ownership survives the restart, so the purchase was saved.
            Restart();
            BootToGarage();
            Assert.True(Slot.GetCarData(CarType.SC02_SUPERLIGHT).Owned.StoredValue);
        }

        /// <summary>
        /// An owned car goes on; a locked one shows its lock and its prices in Soft, Hard and blueprints
        /// </summary>
        [Fact]
        public void J07_A_profile_added_and_selected_in_the_garage_starts_as_a_new_game_and_its_shortfall_opens_B14()
        {
            BootToGarage();
            var users = m_app.UserMgr;
            var first = users.GetUserIds().Single();
            users.AddNewUser(true);
            var second = users.GetUserIds().Single(_id => !_id.Equals(first));
            users.SetCurrentUser(first);
            // Selecting the first user and then the second again leaves the new profile current;
            // the frame lets the garage follow.
            users.SetCurrentUser(second);
            Frames();

            var car = Slot.GetCarData(CarType.SC01_MAXI5);
            // The new profile starts as a new game: only its starting car, owned and red.
            Assert.True(car.Owned.StoredValue);
            Assert.Equal(CarColorType.RED, car.SelectedCarColor);
            // the game follows the current profile's wallet alone
            Assert.False(users.GetUser(first).PayWithCurrency(ECDS2017Wallet.HARD_CURRENCY_TOKEN, 1000));
            Frames();
            Assert.Null(Windows.CurrentPopup);
            // A shortfall on the current profile opens B14 after a frame.
            Assert.False(users.GetCurrentUser.PayWithCurrency(ECDS2017Wallet.HARD_CURRENCY_TOKEN, 1000));
            Frames();
            Assert.Equal(WindowId.B14_NotEnoughCurrency, Windows.CurrentPopup.WindowId);
        }

        [Fact]
        public void The_garage_shows_owned_and_locked_cars()
        {
            BootToGarage();
            Assert.False(Shown("C02_Garage/Locked"));
            Assert.False(Shown("BuySoft"));
            Tap("Right");
            Assert.True(Shown("C02_Garage/Locked"));
            // A locked car is priced 800 Soft, 60 Hard, or 0 of 20 blueprints.
            Assert.Equal(new[] { "800", "60", "0/20" }, new[] { Text("BuySoft/Price"), Text("BuyHard/Price"), Text("BuyBlueprints/Price") });
            // Next and Celebrate are disabled while a locked car is shown.
            Assert.False(Button("Next").interactable);
            Assert.False(Button("Celebrate").interactable);
        }
    }
}
