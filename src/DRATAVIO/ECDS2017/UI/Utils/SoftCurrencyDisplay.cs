/*
 * Wallet display that shows the wallet's display-formatted quantity of the currency keyed "Soft".
 */
namespace DRATAVIO.ECDS2017.UI.Utils
{
    public class SoftCurrencyDisplay : WalletDataDisplay
    {
        #region Private implementation

        protected override string GetData2Display()
        {
            return m_theWallet.GetDisplayQuantityOfCurrency("Soft");
        }
        #endregion
    }
}
