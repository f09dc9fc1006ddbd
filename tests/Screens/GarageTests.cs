using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.UI.Windows.Database;
using Xunit;

namespace Tests.Screens
{
    public sealed class GarageTests : ScreensTest
    {
        [Fact]
        public void J15_Browses_the_cars_in_the_garage()
        {
            BootToGarage();
            Assert.Equal(CarType.SC01_MAXI5, Slot.SelectedCarType);
            Tap("Right");
            Assert.Equal(CarType.SC02_SUPERLIGHT, Slot.SelectedCarType);
        }
    }
}
