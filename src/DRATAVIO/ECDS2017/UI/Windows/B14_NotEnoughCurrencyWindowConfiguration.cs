/*
 * Configuration for the not-enough-currency popup: the currency that is short and the required
 * amount.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.UI.Windows.ViewController;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B14_NotEnoughCurrencyWindowConfiguration : WindowConfiguration
    {
        public PriceType CurrencyType;
        public uint RequiredAmount;
    }
}
