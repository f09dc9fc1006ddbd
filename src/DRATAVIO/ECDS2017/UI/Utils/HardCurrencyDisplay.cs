/*
 * Wallet display that shows the wallet's display-formatted quantity of the currency keyed "Hard".
 */
namespace DRATAVIO.ECDS2017.UI.Utils
{
    public class HardCurrencyDisplay : WalletDataDisplay
    {
        #region Private implementation

        protected override string GetData2Display()
        {
            return m_theWallet.GetDisplayQuantityOfCurrency("Hard");
        }
        #endregion
    }
}
