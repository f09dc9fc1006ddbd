/*
 * Rate-us popup that adds nothing to the base popup; its translation override only calls the base.
 */
using GameLibrary.Core.Events;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.UI.Windows.ViewController;
using TMPro;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B13_RateUsWindowViewController : PopupWindowViewController
    {
        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();
        }
    }
}
