/*
 * News feed popup whose only added behaviour is ad banners: before showing, it asks every
 * registered ads add-on for a top banner, and on hide it asks each one to hide and refresh its
 * banner before the base hide runs.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Input;
using GameLibrary.Core.UI.Input.Config;
using GameLibrary.Core.UI.Input.Data;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.UI.Windows.WindowProcessing;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.Ads.Addons.Interfaces;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B10_NewsFeedWindowViewController : PopupWindowViewController
    {
        protected override void OnPreShow(bool _forward)
        {
            base.OnPreShow(_forward);

            // Skipped entirely when the GameApp singleton is not valid.
            if (Singleton<GameApp>.IsInstanceValid)
            {
                foreach (IRevenueAdsAddon _addon in Singleton<GameApp>.Instance.GetAddons<IRevenueAdsAddon>())
                {
                    _addon.RequestShowTopBannerAd();
                }
            }
        }

        protected override void OnHide()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                foreach (IRevenueAdsAddon _addon in Singleton<GameApp>.Instance.GetAddons<IRevenueAdsAddon>())
                {
                    _addon.RequestHideAndRefreshBannerAd();
                }
            }

            base.OnHide();
        }
    }
}
