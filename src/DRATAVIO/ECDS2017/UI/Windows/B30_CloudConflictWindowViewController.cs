/*
 * Cloud-conflict popup that adds nothing to the base popup's translation behaviour.
 */
using GameLibrary.Core.UI.Windows.ViewController;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B30_CloudConflictWindowViewController : PopupWindowViewController
    {
        protected override void DoTranslateImpl ()
        {
            base.DoTranslateImpl ();
        }
    }
}
