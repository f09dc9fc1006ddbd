/*
 * Configuration asset for the currency store popup; a true ShowHard opens the gold tab and false
 * opens the soft tab.
 */
using GameLibrary.Core.UI.Windows.ViewController;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/Currency Shop Popup")]
    public class CurrencyPopupWindowConfiguration : WindowConfiguration
    {
        public bool ShowHard;
    }
}
