/*
 * Store offer asset for a time-limited starter bundle bought with real money. Its duration comes
 * from the ExpireInDays field, while the discount and the hard, soft and blueprint amounts are
 * fixed in code. GivePurchaseImpl credits the current user's wallet and consumes the offer in the
 * user's in-app data only after every grant succeeds.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Revenue.IAP.SaveGame.Data;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Revenue
{
  /// <summary>
  /// Instance holds the spec for a store offer.
  /// </summary>
  /// <seealso cref="GameLibrary.Revenue.IAP.Addons.Data.TimeLimitedInAppPurchaseItem" />
  [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Revenue/InApp/Purchases/Starter Pack")]
  public sealed class StarterPackInAppPurchaseItem : TimeLimitedInAppPurchaseItem
  {
    #region Fields
    /// <summary>
    /// Set on the asset and returned as DurationInDays.
    /// </summary>
    public int ExpireInDays;

    /// <summary>
    /// Caches the string for quantity display
    /// </summary>
    private string m_quantity2Display = null;
    #endregion

    #region Overrides
    public override int DurationInDays { get { return ExpireInDays; } }
    public override int Discount { get { return 89; } }
    public override bool PurchaseWithRealMoney { get { return true; } }
    /// <summary>
    /// This text will be visible on the store item
    /// </summary>
    public override string QuantityDisplay {
      get {
        // Translated on first read and then reused; an empty result is looked up again on the next
        // read.
        if (string.IsNullOrEmpty(m_quantity2Display)) {
          var _localizer = (UIBackendAddon)Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN);
          m_quantity2Display = _localizer.TranslationMgr.GetString("STR_BUNDLE_1");
        }
        return m_quantity2Display;
      }
    }
    public uint HardCurrencyAmount { get { return 90; } }
    public uint SoftCurrencyAmount { get { return 25000; } }
    public CarType Car4Blueprint { get { return CarType.SC04_SUPERWASP; } }
    public uint BlueprintQuantity { get { return 40; } }

    /// <summary>
    /// Hook for actual reward-from-purchase award code.
    /// </summary>
    /// <returns><c>true</c>, if it's all good, <c>false</c> otherwise.</returns>
    public override bool GivePurchaseImpl() {
      if (Singleton<GameApp>.IsInstanceValid) {
        UserData _theUser = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser;
        UserWallet _theWallet = _theUser.Wallet;
        // The grants are nested, so each later grant runs only if the earlier ones succeeded.
        if (_theWallet.EarnOfCurrency("Hard", HardCurrencyAmount)) {
          if (_theWallet.EarnOfCurrency("Soft", SoftCurrencyAmount)) {
            if (_theWallet.EarnOfCurrency(ECDS2017Wallet.GetBlueprintCurrencyName(Car4Blueprint), BlueprintQuantity)) {
              var _theRevenueInAppAddonData = (RevenueInAppAddonUserData)_theUser.GetAddonData(RevenueInAppBackendAddon.ADDON_TOKEN);

              // finally
              _theRevenueInAppAddonData.ConsumeLimitedTimeOffer(this);

              return true;
            }

            // The blueprint grant failed, so the soft currency already given is spent back
            // (25000), and the code then falls through to spend back the hard currency (90),
            // leaving the wallet as it was.
            _theWallet.SpendOfCurrency("Soft", SoftCurrencyAmount);
          }

          _theWallet.SpendOfCurrency("Hard", HardCurrencyAmount);
        }
      }

      // Also reached when no GameApp instance exists, with the wallet untouched.
      return false;
    }
    #endregion
  }
}
