/*
 * A buy button that shows the product's quantity text in an optional header label. For a tweakable
 * currency product bought with hard currency instead of real money, the base purchase goes ahead
 * only if the current user's wallet passes the hard-currency price check. The wallet is fetched on
 * enable and dropped on disable.
 */
using UnityEngine;

using TMPro;

using GameLibrary.Core.Utils;
using GameLibrary.Core.App;

using GameLibrary.Revenue.IAP.Data;
using GameLibrary.Revenue.IAP.UI.Windows.Components;

using DRATAVIO.ECDS2017.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Revenue;

namespace DRATAVIO.ECDS2017.UI.Windows.Components
{
    public class ECDS2017BuyProductButton : BuyProductButton
    {
        public TMP_Text HeaderAmountLabel;

        private ECDS2017Wallet m_theWallet;

        protected override void Awake()
        {
            base.Awake();

            if (HeaderAmountLabel != null)
            {
                HeaderAmountLabel.text = Product.QuantityDisplay;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (GameApp.IsInstanceValid)
            {
                // OnClickHandler uses this cached wallet, so the hard-currency path relies on
                // OnEnable having run while GameApp was valid.
                m_theWallet = (ECDS2017Wallet)GameApp.Instance.UserMgr.GetCurrentUser.Wallet;
            }
        }

        protected override void OnDisable()
        {
            if (GameApp.IsInstanceValid)
            {
                m_theWallet = null;
            }
            base.OnDisable();
        }

        protected override void OnClickHandler()
        {
            if(!Product.PurchaseWithRealMoney && Product is TweakableCurrencyWithHardCurrencyInAppPurchaseItem)
            {
                TweakableCurrencyWithHardCurrencyInAppPurchaseItem tweakableProduct = (TweakableCurrencyWithHardCurrencyInAppPurchaseItem)Product;
                // If the wallet check fails, the click is ignored with no message. Real-money
                // products and other product types always go to the base handler.
                if (m_theWallet.HasOfCurrencyAtLeast("Hard", tweakableProduct.Price, true))
                {
                    base.OnClickHandler();
                }
            }
            else
            {
                base.OnClickHandler();
            }
        }
    }

}
