/*
 * Data container for one paint colour option and its soft-currency price, filled through the Data
 * attributes; the price starts at 0.
 */
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
//
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

namespace DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.CarCustomization
{
    [DataClass("ECDS 2017 - Runtime - Car Paint Customization")]
    public sealed class CarPaintCustomization : DataContainer
    {
        //from API start

        [Data("Color")] public CarColorType Color;
        [Data("Soft Currency Price")] public uint SoftCurrenctPrice = 0;

        //from API end
    }
}
