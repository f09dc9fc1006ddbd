/*
 * Window configuration asset with one flag, FreeCamera, true by default, that the purchase
 * confirmation controller reads in OnShow.
 */
using GameLibrary.Core.UI.Windows.ViewController;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    [UnityEngine.CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Free Camera")]
    public class C04_CarPurchaseConfirmationWindowConfiguration : WindowConfiguration
    {
        public bool FreeCamera = true;
    }
}
