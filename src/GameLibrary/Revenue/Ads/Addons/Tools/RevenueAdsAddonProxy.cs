/*
 * Re-publishes, as its own public events, the ad events raised by each RevenueAdsAddon that the
 * running GameApp reports when this component wakes. Awake walks the app's IRevenueAdsAddon
 * addons, keeps those that are RevenueAdsAddon, and adds one private handler to each event on that
 * addon's RevenueAdsAddonConfig. Each handler invokes the matching public event with the same
 * arguments. OnDestroy walks the addons again and removes the same handlers in reverse order. Game
 * code can listen here without looking up addons, but an event raised by several addons reaches
 * the same public event with nothing added to tell the sources apart.
 */
using GameLibrary.Core.App ;
using GameLibrary.Core.Utils ;
using GameLibrary.Revenue.Ads.Addons.Interfaces ;
using UnityEngine.Events ;
using UnityEngine ;
using GameLibrary.Revenue.Ads.Addons.Config ;

namespace GameLibrary.Revenue.Ads.Addons.Tools
{
    public sealed class RevenueAdsAddonProxy : MonoBehaviour
    {
        /// <summary>
        /// Readonly keeps each event instance fixed for the component's lifetime, so listeners
        /// added from code are never lost to a reassignment. Unity does not serialize readonly
        /// fields, so these cannot be wired in the Inspector. Boolean events pass a flag followed
        /// by the ad tag, and the plain events pass only the ad tag.
        /// </summary>
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnBannerAdInDisplayEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnBannerAdUserClickEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;
        /// <summary>
        /// The incentivized group has six events: the five kinds shared with interstitial and video
        /// ads, plus the reward decision.
        /// </summary>
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnIncentivizedAdIsReadyEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnIncentivizedAdNothing2ShowEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnIncentivizedAdAudioMuteRequestEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnIncentivizedAdInDisplayEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnIncentivizedAdUserClickEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;
        /// <summary>
        /// Carries the flag exactly as the config raised it, so listeners receive both true and
        /// false outcomes and must check the flag before granting anything.
        /// </summary>
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnIncentivizedAdShouldGiveRewardEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        /// <summary>
        /// The interstitial and video groups each repeat the same five kinds: ready state, nothing
        /// to show, audio mute request, display state and user click.
        /// </summary>
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnInterstitialAdIsReadyEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnInterstitialAdNothing2ShowEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnInterstitialAdAudioMuteRequestEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnInterstitialAdInDisplayEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnInterstitialAdUserClickEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnVideoAdIsReadyEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnVideoAdNothing2ShowEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnVideoAdAudioMuteRequestEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsBooleanEvent OnVideoAdInDisplayEvent = new RevenueAdsAddonConfig.RevenueAdsBooleanEvent() ;
        public readonly RevenueAdsAddonConfig.RevenueAdsEvent OnVideoAdUserClickEvent = new RevenueAdsAddonConfig.RevenueAdsEvent() ;

        private void Awake()
        {
            // Without a valid GameApp, no handler is added, so none of the public events above can
            // fire for this instance.
            if ( !Singleton<GameApp>.IsInstanceValid )
            {
                return ;
            }

            // Only addons returned at this moment are bridged, because this loop runs once per
            // component and nothing subscribes later.
            foreach ( var addon in Singleton<GameApp>.Instance.GetAddons<IRevenueAdsAddon>() )
            {
                // An addon that implements IRevenueAdsAddon but is not a RevenueAdsAddon gives
                // null here and is skipped.
                var revenueAdsAddon = addon as RevenueAdsAddon ;
                if ( revenueAdsAddon != null )
                {
                    // A direct cast, so an AddonConfig of any other type throws
                    // InvalidCastException and stops the loop for the remaining addons.
                    var config = ( RevenueAdsAddonConfig )revenueAdsAddon.AddonConfig ;

                    // Each proxy instance adds its own handlers, so two live proxies both forward
                    // every event once.
                    config.OnBannerAdInDisplayEvent.AddListener( OnBannerAdInDisplayEventHandler ) ;
                    config.OnBannerAdUserClickEvent.AddListener( OnBannerAdUserClickEventHandler ) ;
                    config.OnIncentivizedAdIsReadyEvent.AddListener( OnIncentivizedAdIsReadyEventHandler ) ;
                    config.OnIncentivizedAdNothing2ShowEvent.AddListener( OnIncentivizedAdNothing2ShowEventHandler ) ;
                    config.OnIncentivizedAdAudioMuteRequestEvent.AddListener( OnIncentivizedAdAudioMuteRequestEventHandler ) ;
                    config.OnIncentivizedAdInDisplayEvent.AddListener( OnIncentivizedAdInDisplayEventHandler ) ;
                    config.OnIncentivizedAdUserClickEvent.AddListener( OnIncentivizedAdUserClickEventHandler ) ;
                    config.OnIncentivizedAdShouldGiveRewardEvent.AddListener( OnIncentivizedAdShouldGiveRewardEventHandler ) ;
                    config.OnInterstitialAdIsReadyEvent.AddListener( OnInterstitialAdIsReadyEventHandler ) ;
                    config.OnInterstitialAdNothing2ShowEvent.AddListener( OnInterstitialAdNothing2ShowEventHandler ) ;
                    config.OnInterstitialAdAudioMuteRequestEvent.AddListener( OnInterstitialAdAudioMuteRequestEventHandler ) ;
                    config.OnInterstitialAdInDisplayEvent.AddListener( OnInterstitialAdInDisplayEventHandler ) ;
                    config.OnInterstitialAdUserClickEvent.AddListener( OnInterstitialAdUserClickEventHandler ) ;
                    config.OnVideoAdIsReadyEvent.AddListener( OnVideoAdIsReadyEventHandler ) ;
                    config.OnVideoAdNothing2ShowEvent.AddListener( OnVideoAdNothing2ShowEventHandler ) ;
                    config.OnVideoAdAudioMuteRequestEvent.AddListener( OnVideoAdAudioMuteRequestEventHandler ) ;
                    config.OnVideoAdInDisplayEvent.AddListener( OnVideoAdInDisplayEventHandler ) ;
                    config.OnVideoAdUserClickEvent.AddListener( OnVideoAdUserClickEventHandler ) ;
                }
            }
        }

        private void OnDestroy()
        {
            // With no valid GameApp, it returns without removing anything, so handlers added in
            // Awake stay on the configs.
            if ( !Singleton<GameApp>.IsInstanceValid )
            {
                return ;
            }

            foreach ( var addon in Singleton<GameApp>.Instance.GetAddons<IRevenueAdsAddon>() )
            {
                var revenueAdsAddon = addon as RevenueAdsAddon ;
                if ( revenueAdsAddon != null )
                {
                    // The same addons must be reached here as in Awake, because RemoveListener
                    // only drops a listener registered with the same target instance and method.
                    var config = ( RevenueAdsAddonConfig )revenueAdsAddon.AddonConfig ;

                    // The handlers are removed in the reverse order of Awake, one for each
                    // AddListener call.
                    config.OnVideoAdUserClickEvent.RemoveListener( OnVideoAdUserClickEventHandler ) ;
                    config.OnVideoAdInDisplayEvent.RemoveListener( OnVideoAdInDisplayEventHandler ) ;
                    config.OnVideoAdAudioMuteRequestEvent.RemoveListener( OnVideoAdAudioMuteRequestEventHandler ) ;
                    config.OnVideoAdNothing2ShowEvent.RemoveListener( OnVideoAdNothing2ShowEventHandler ) ;
                    config.OnVideoAdIsReadyEvent.RemoveListener( OnVideoAdIsReadyEventHandler ) ;
                    config.OnInterstitialAdUserClickEvent.RemoveListener( OnInterstitialAdUserClickEventHandler ) ;
                    config.OnInterstitialAdInDisplayEvent.RemoveListener( OnInterstitialAdInDisplayEventHandler ) ;
                    config.OnInterstitialAdAudioMuteRequestEvent.RemoveListener( OnInterstitialAdAudioMuteRequestEventHandler ) ;
                    config.OnInterstitialAdNothing2ShowEvent.RemoveListener( OnInterstitialAdNothing2ShowEventHandler ) ;
                    config.OnInterstitialAdIsReadyEvent.RemoveListener( OnInterstitialAdIsReadyEventHandler ) ;
                    config.OnIncentivizedAdShouldGiveRewardEvent.RemoveListener( OnIncentivizedAdShouldGiveRewardEventHandler ) ;
                    config.OnIncentivizedAdUserClickEvent.RemoveListener( OnIncentivizedAdUserClickEventHandler ) ;
                    config.OnIncentivizedAdInDisplayEvent.RemoveListener( OnIncentivizedAdInDisplayEventHandler ) ;
                    config.OnIncentivizedAdAudioMuteRequestEvent.RemoveListener( OnIncentivizedAdAudioMuteRequestEventHandler ) ;
                    config.OnIncentivizedAdNothing2ShowEvent.RemoveListener( OnIncentivizedAdNothing2ShowEventHandler ) ;
                    config.OnIncentivizedAdIsReadyEvent.RemoveListener( OnIncentivizedAdIsReadyEventHandler ) ;
                    config.OnBannerAdUserClickEvent.RemoveListener( OnBannerAdUserClickEventHandler ) ;
                    config.OnBannerAdInDisplayEvent.RemoveListener( OnBannerAdInDisplayEventHandler ) ;
                }
            }
        }

        /// <summary>
        /// Each handler's parameter list must match its config event exactly, so changing one
        /// breaks its AddListener and RemoveListener calls at compile time.
        /// </summary>
        private void OnBannerAdInDisplayEventHandler( bool _inDisplay, string _adTag )
        {
            OnBannerAdInDisplayEvent.Invoke( _inDisplay, _adTag ) ;
        }

        private void OnBannerAdUserClickEventHandler( string _adTag )
        {
            OnBannerAdUserClickEvent.Invoke( _adTag ) ;
        }

        /// <summary>
        /// Forwards both states. For example, (false, "tag") reaches listeners as (false, "tag"),
        /// so the ready flag must be read rather than treated as a signal.
        /// </summary>
        private void OnIncentivizedAdIsReadyEventHandler( bool _adIsReady, string _adTag )
        {
            OnIncentivizedAdIsReadyEvent.Invoke( _adIsReady, _adTag ) ;
        }

        /// <summary>
        /// The nothing-to-show events carry only the ad tag, with no flag.
        /// </summary>
        private void OnIncentivizedAdNothing2ShowEventHandler( string _adTag )
        {
            OnIncentivizedAdNothing2ShowEvent.Invoke( _adTag ) ;
        }

        /// <summary>
        /// The proxy only relays the mute request. Any actual muting is up to listeners of the
        /// public event.
        /// </summary>
        private void OnIncentivizedAdAudioMuteRequestEventHandler( bool _shouldMute, string _adTag )
        {
            OnIncentivizedAdAudioMuteRequestEvent.Invoke( _shouldMute, _adTag ) ;
        }

        private void OnIncentivizedAdInDisplayEventHandler( bool _inDisplay, string _adTag )
        {
            OnIncentivizedAdInDisplayEvent.Invoke( _inDisplay, _adTag ) ;
        }

        private void OnIncentivizedAdUserClickEventHandler( string _adTag )
        {
            OnIncentivizedAdUserClickEvent.Invoke( _adTag ) ;
        }

        /// <summary>
        /// The flag comes straight from the config event. The proxy adds no check, so any reward
        /// policy lives with the listeners.
        /// </summary>
        private void OnIncentivizedAdShouldGiveRewardEventHandler( bool _giveReward, string _adTag )
        {
            OnIncentivizedAdShouldGiveRewardEvent.Invoke( _giveReward, _adTag ) ;
        }

        private void OnInterstitialAdIsReadyEventHandler( bool _adIsReady, string _adTag )
        {
            OnInterstitialAdIsReadyEvent.Invoke( _adIsReady, _adTag ) ;
        }

        private void OnInterstitialAdNothing2ShowEventHandler( string _adTag )
        {
            OnInterstitialAdNothing2ShowEvent.Invoke( _adTag ) ;
        }

        private void OnInterstitialAdAudioMuteRequestEventHandler( bool _shouldMute, string _adTag )
        {
            OnInterstitialAdAudioMuteRequestEvent.Invoke( _shouldMute, _adTag ) ;
        }

        private void OnInterstitialAdInDisplayEventHandler( bool _inDisplay, string _adTag )
        {
            OnInterstitialAdInDisplayEvent.Invoke( _inDisplay, _adTag ) ;
        }

        private void OnInterstitialAdUserClickEventHandler( string _adTag )
        {
            OnInterstitialAdUserClickEvent.Invoke( _adTag ) ;
        }

        private void OnVideoAdIsReadyEventHandler( bool _adIsReady, string _adTag )
        {
            OnVideoAdIsReadyEvent.Invoke( _adIsReady, _adTag ) ;
        }

        private void OnVideoAdNothing2ShowEventHandler( string _adTag )
        {
            OnVideoAdNothing2ShowEvent.Invoke( _adTag ) ;
        }

        private void OnVideoAdAudioMuteRequestEventHandler( bool _shouldMute, string _adTag )
        {
            OnVideoAdAudioMuteRequestEvent.Invoke( _shouldMute, _adTag ) ;
        }

        private void OnVideoAdInDisplayEventHandler( bool _inDisplay, string _adTag )
        {
            OnVideoAdInDisplayEvent.Invoke( _inDisplay, _adTag ) ;
        }

        /// <summary>
        /// This is the last forwarding handler. The public events fire synchronously inside the
        /// config event's Invoke, on whichever thread raised it.
        /// </summary>
        private void OnVideoAdUserClickEventHandler( string _adTag )
        {
            OnVideoAdUserClickEvent.Invoke( _adTag ) ;
        }
    }
}
