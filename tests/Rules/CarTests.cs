/*
 * Tests the game's economy rules on a fresh slot: buying cars with soft currency or blueprints,
 * upgrading a stat, buying and saving a paint, unlocking zones, and the shop packs driven by
 * tweaks. Each test starts a game through the RulesTest helpers and changes Wallet and Slot
 * through the tweak objects and the store addon. It then checks currency amounts, ownership, the
 * popup shown and the analytics log. Tests that call Restart and StartGame again check what the
 * save kept.
 */
using System.Linq;
using DRATAVIO.ECDS2017.Analytics.Data;
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.SaveGame.Data;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    /// <summary>
    /// Cars bought, upgraded and painted, zones unlocked, the shop's tweakable items (J16-J19)
    /// </summary>
    public class CarTests : RulesTest
    {
        private static string Blueprints(CarType _car)
        {
            return ECDS2017Wallet.GetBlueprintCurrencyName(_car);
        }

        [Fact]
        public void BuyingACarSpendsItsCurrencyAndOwnsItOrRaisesShortOnCurrency()
        {
            StartGame();
            var unlock = Tweaks.GetCarUnlockRequirement(CarType.SC04_SUPERWASP);
            // A new slot's Soft does not cover the 9000 price, so the purchase fails and opens the
            // not-enough-currency popup.
            Assert.False(unlock.CanPurchase(PriceType.SOFT_CURRENCY));
            Assert.False(unlock.Purchase(PriceType.SOFT_CURRENCY, "9000", "0"));
            Assert.Equal(WindowId.B14_NotEnoughCurrency, PopupShown());
            Assert.False(Slot.GetCarData(CarType.SC04_SUPERWASP).Owned.StoredValue);

            // 500 Soft remains after paying 9000, so the slot started with 1000 (1000 + 8500 =
            // 9500, minus 9000). Hard stays at its starting 50.
            Wallet.EarnOfCurrency("Soft", 8500);
            var log = Log(() => Assert.True(unlock.Purchase(PriceType.SOFT_CURRENCY, "9000", "0")));
            Assert.Equal(500, Amount("Soft"));
            Assert.Equal(50, Amount("Hard"));
            Assert.True(Slot.GetCarData(CarType.SC04_SUPERWASP).Owned.StoredValue);
            Assert.Contains("[Amplitude] car_bought", log);

            // With 29 of 30 blueprints the purchase fails with a dialog popup rather than the
            // currency popup. The 30th blueprint makes it succeed, and all 30 are spent.
            Wallet.EarnCarBlueprint(CarType.SC03_GALLOPGT, 29);
            Assert.False(Tweaks.GetCarUnlockRequirement(CarType.SC03_GALLOPGT).Purchase(PriceType.BLUEPRINT, "29/30", "0"));
            Assert.Equal(WindowId.DialogPopup, PopupShown());
            Wallet.EarnCarBlueprint(CarType.SC03_GALLOPGT, 1);
            Assert.True(Tweaks.GetCarUnlockRequirement(CarType.SC03_GALLOPGT).Purchase(PriceType.BLUEPRINT, "30/30", "0"));
            Assert.Equal(0, Amount(Blueprints(CarType.SC03_GALLOPGT)));

            // After the restart the slot owns three cars, the one it started with plus the two
            // bought.
            Restart();
            StartGame();
            Assert.Equal(3, Slot.OwnedCarCount);
        }

        [Fact]
        public void AnUpgradeSpendsItsRequirementsAndRaisesLevelRankAndTheCarsSettings()
        {
            StartGame();
            var car = Slot.GetCarData(CarType.SC01_MAXI5);
            // Requisites for the next POWER level, one above the car's saved level.
            var level = Tweaks.GetUpgradeRequisitesForStatAndLevel(car.CarType, UpgradeType.POWER, car.SpeedUpdadeLevel.StoredValue + 1);

            // as the upgrade button does
            Assert.True(level.Consume(Wallet, car));
            // Consume only takes the currency and the upgrade point; the rank and level are raised
            // here by hand.
            car.CurrentRank += level.RankIncrement;
            car.SpeedUpdadeLevel.StoredValue++;
            var log = Log(() => new CarUpgradeAnalyticsAction(car, UpgradeType.POWER, 1, level).Send());
            // 1000 Soft less the 200 price gives 800, and the single power upgrade point is used
            // up. The rank ends at 105.
            Assert.Equal(new[] { 800, 0 }, new[] { Amount("Soft"), Amount(ECDS2017Wallet.UPGRADE_POINT_POWER_CURRENCY_TOKEN) });
            Assert.Equal(105, car.CurrentRank);
            Assert.Contains("[Amplitude] car_upgraded", log);
            Assert.Contains("sc_price=200", log);

            // the next level takes an upgrade point too
            Assert.False(Tweaks.GetUpgradeRequisitesForStatAndLevel(car.CarType, UpgradeType.POWER, 2).Consume(Wallet, car));
            Assert.Equal(WindowId.DialogPopup, PopupShown());
            Assert.Equal(800, Amount("Soft"));

            // the car driven takes the levels' settings
            var body = new GameObject("SC01");
            var controller = body.AddComponent<RCC_CarControllerV3>();
            // All four wheel fields share one collider.
            controller.FrontLeftWheelCollider = controller.FrontRightWheelCollider = controller.RearLeftWheelCollider = controller.RearRightWheelCollider = body.AddComponent<RCC_WheelCollider>();
            body.AddComponent<DRATAVIOVehicleUpgrader>().carController = controller;
            var status = body.AddComponent<CarStatus>();
            status.BodyMesh = status.DetailMesh = body.AddComponent<MeshRenderer>();
            var color = Loader.CarColors.Colors[0];
            color.MaterialActionPhase = new Material();
            status.Configure(Loader.Cars.GetCarInfo4CarType(car.CarType), car, Loader.CarColors);
            // The level bought raises the engine torque of 3000 by 33%, giving 3990, while brake
            // torque stays at 2000.
            Assert.Equal(3000f + 0.33f * 3000f, controller.engineTorque, 1);
            Assert.Equal(2000f, controller.brakeTorque, 1);
        }

        [Fact]
        public void APaintBoughtIsOwnedAppliedAndSaved()
        {
            StartGame();
            var paint = ScriptableObject.CreateInstance<TweakableCarPaintInAppPurchaseItem>();
            paint.Color = CarColorType.DARK_RED;
            var shop = App.GetAddon<RevenueInAppBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN);
            shop.BuyProductID(paint);
            // The 1000 Soft of a new slot does not cover the paint. With 500 more the purchase
            // succeeds and the wallet ends at 0, so the paint costs 1500.
            Assert.Equal(WindowId.B17_PurchaseFail, PopupShown());

            Wallet.EarnOfCurrency("Soft", 500);
            shop.BuyProductID(paint);
            Assert.Equal(WindowId.B16_PurchaseSuccess, PopupShown());
            Assert.Equal(0, Amount("Soft"));
            Slot.CurrentCarData.SelectedCarColor = CarColorType.DARK_RED;
            App.RequestSaveGame();

            Restart();
            StartGame();
            // GetIndex4CarColor gives the colour's position in OwnedColors. Ownership and
            // selection both survive the restart because the game was saved.
            Assert.True(Slot.CurrentCarData.OwnedColors[CarColor.GetIndex4CarColor(CarColorType.DARK_RED)].StoredValue);
            Assert.Equal(CarColorType.DARK_RED, Slot.CurrentCarData.SelectedCarColor);
        }

        [Fact]
        public void ZonesUnlockWhenTheirRequirementsAreMetAndKeepTheirTypeOnLoad()
        {
            StartGame();
            ZoneData unlocked = null;
            Slot.OnZoneUnlockedEvent.AddListener(_zone => unlocked = _zone);
            // Thirty blueprints buy the first off-road car, and its purchase unlocks zones as
            // well.
            Wallet.EarnCarBlueprint(CarType.SUV01_ARENA, 30);
            var log = Log(() => Tweaks.GetCarUnlockRequirement(CarType.SUV01_ARENA).Purchase(PriceType.BLUEPRINT, "30/30", "0"));
            // two cars open the first city expansions, the first off-road car the off-road and its first expansion
            var open = new[] { ZoneType.CITY, ZoneType.CITY_EXPANSION_001, ZoneType.CITY_EXPANSION_002, ZoneType.CITY_EXPANSION_003, ZoneType.OFFROAD, ZoneType.OFFROAD_EXPANSION_001, ZoneType.OFFROAD_EXPANSION_002 };
            // Every ZoneType except INVALID is checked in declaration order, and exactly the seven
            // listed must be owned.
            Assert.Equal(open, System.Enum.GetValues(typeof(ZoneType)).Cast<ZoneType>().Where(_zone => _zone != ZoneType.INVALID && Slot.GetZoneData(_zone).Owned.StoredValue));
            Assert.Contains("[Amplitude] zone_unlocked {", log);
            // The listener keeps only the last zone raised, which must be OFFROAD_EXPANSION_002.
            Assert.Equal(ZoneType.OFFROAD_EXPANSION_002, unlocked.ZoneType);
            Assert.True(Slot.SelectZoneByType(ZoneType.OFFROAD));
            App.RequestSaveGame();

            Restart();
            StartGame();
            // The load restores the selected zone's type.
            Assert.Equal(ZoneType.OFFROAD, Slot.SelectedZone.ZoneType);
        }

        [Fact]
        public void ShopItemsGiveWhatTheTweaksSay()
        {
            StartGame();
            var softPack = ScriptableObject.CreateInstance<TweakableSoftCurrencyWithHardCurrencyInAppPurchaseItem>();
            softPack.PackId = PackSoftCurrencyType.PACK_001;
            // The soft pack costs all 50 Hard and adds 5500 Soft to the starting 1000, giving 0
            // and 6500.
            App.GetAddon<RevenueInAppBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN).BuyProductID(softPack);
            Assert.Equal(WindowId.B16_PurchaseSuccess, PopupShown());
            Assert.Equal(new[] { 0, 6500 }, new[] { Amount("Hard"), Amount("Soft") });

            // the store answered paid
            var hardPack = ScriptableObject.CreateInstance<TweakableHardCurrencyInAppPurchaseItem>();
            hardPack.PackId = PackHardCurrencyType.PACK_002;
            // GivePurchase grants directly, without going through the store. Together the hard
            // pack and starter pack add 1290 Hard, 25000 Soft and 40 SUPERWASP blueprints.
            Assert.True(hardPack.GivePurchase());
            var starter = ScriptableObject.CreateInstance<StarterPackInAppPurchaseItem>();
            starter.ExpireInDays = 3;
            starter.ProductName = "starter";
            Assert.True(starter.GivePurchase());
            Assert.Equal(new[] { 1290, 31500, 40 }, new[] { Amount("Hard"), Amount("Soft"), Amount(Blueprints(CarType.SC04_SUPERWASP)) });
        }
    }
}
