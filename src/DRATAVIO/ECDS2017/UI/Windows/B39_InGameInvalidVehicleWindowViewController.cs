/*
 * Warns that an off-road vehicle is needed, using a fixed translated title and message. From
 * configure until hide, ClosePopup is subscribed to the configuration's close event, so other code
 * can close the popup through the shared asset.
 */
using DRATAVIO.ECDS2017.Gameplay;
using GameLibrary.Core.UI.Windows.ViewController;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B39_InGameInvalidVehicleWindowViewController : PopupWindowViewController
    {
        #region Configurable Soon to Be Deprecated

        public TMP_Text TitleLabel;
        public TMP_Text MsgLabel;

        #endregion

        protected override void DoTranslateImpl ()
        {
            base.DoTranslateImpl ();
            TitleLabel.text = TranslationMgr.GetString ("STR_WARNING");
            MsgLabel.text = TranslationMgr.GetString ("STR_OFFROAD_VEHICLE_NEEDED");
        }

        protected override void DynamicConfigure ()
        {
            base.DynamicConfigure ();

            if (Configuration == null) {
                return;
            }

            var config = (B39_InGameInvalidVehicleWindowConfiguration)Configuration;
            // The listener added here is removed in OnHide, so invoking the configuration's event
            // only closes this popup while it is shown.
            config.OnClosePoupEvent.AddListener (ClosePopup);
        }

        protected override void OnHide ()
        {
            if (Configuration != null) {
                var config = (B39_InGameInvalidVehicleWindowConfiguration)Configuration;
                if (config != null) {
                    config.OnClosePoupEvent.RemoveListener (ClosePopup);
                }
            }

            base.OnHide ();
        }
    }
}
