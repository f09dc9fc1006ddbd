/*
 * Renders one paint swatch in the color list. Using the current save slot, it marks whether the
 * color can still be purchased, is the car's applied color or is its stock color, and selection
 * only toggles the selected marker.
 */
using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Utils;

using UnityEngine.UI;
using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common;
using GameLibrary.Core.UI.Windows.Utils;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.C03_CarConfig
{
    public class CarColorProxy : ProxyListItem<CarColor>
    {
        public AvailableCars AvailableCars;

        public Image CarColorImage;

        public RectTransform SelectedGizmo;
        public RectTransform LockedGizmo;
        public RectTransform ActiveGizmo;
        public RectTransform StockGizmo;
        public TMPro.TMP_Text StockLabel;

        protected override void DoTranslateImpl()
        {
            StockLabel.text = TranslationMgr.GetString("STR_STOCK");
        }

        protected override void SetDataImpl()
        {
            var gameApp = GameApp.Instance;

            CarColorImage.color = Item.Color;
            var saveGameSlot = gameApp.UserMgr.GetCurrentUser.GetCurrentSlot<ECDS2017Slot>();
            var carData = saveGameSlot.CurrentCarData;

            // Shown as locked while the car can still purchase this color.
            LockedGizmo.gameObject.SetActive(carData.CanPurchaseColor(Item.Id));
            ActiveGizmo.gameObject.SetActive(carData.SelectedCarColor == Item.Id);

            var carInfo = AvailableCars.GetCarInfo4CarType(carData.CarType);
            // The stock marker compares against the stock color in the car's info from
            // AvailableCars.
            StockGizmo.gameObject.SetActive(carInfo.StockColor == Item.Id);

            // Cleared on every data set, and OnSelect turns it back on.
            SelectedGizmo.gameObject.SetActive(false);
        }

        public override void OnSelect(bool _select)
        {
            base.OnSelect(_select);

            SelectedGizmo.gameObject.SetActive(_select);
        }

        protected override bool WillBeFiltered(string _text)
        {
            // Case-insensitive substring test of the color asset name against the filter text; for
            // example, "red" matches "DarkRed".
            return Item.name.ToLower().Contains(_text.ToLower());
        }
    }
}
