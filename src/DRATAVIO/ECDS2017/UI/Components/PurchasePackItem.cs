/*
 * Lets other code hide a store pack's purchase button by deactivating its GameObject; nothing here
 * shows it again.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Components
{
    public class PurchasePackItem : MonoBehaviour
    {
        #region Public Inspector Variables

        public GameObject PurchaseButton;

        #endregion

        #region Public Implementation

        public void HidePurchaseButton()
        {
            PurchaseButton.SetActive(false);
        }

        #endregion
    }
}
