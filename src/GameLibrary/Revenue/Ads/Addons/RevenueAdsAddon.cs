/*
 * Turns ad requests into calls to the abstract *Impl hooks that a concrete subclass supplies, each
 * call deferred by one frame. Each Request method sets a per-action flag and starts a coroutine on
 * the GameApp instance. That coroutine waits a frame, calls the hook and clears the flag, so
 * repeat requests in between collapse into one call. Interstitials also need
 * m_interestitialAllowed, which a real-time wake-up coroutine sets every InterestitialDelay
 * seconds. That coroutine starts once a game is new or loaded for a user not marked as a payer.
 * InitializeImpl resets the flags and subscribes to game events, and DeinitializedImpl tears the
 * formats down in reverse order.
 */
namespace GameLibrary.Revenue.Ads.Addons
{
    using System;
    using System.Collections;
    using UnityEngine;
    using Core.Addons;
    using Core.Addons.Interfaces;
    using Core.App;
    using Core.Utils;
    using Config;
    using Interfaces;
    using SaveGame.Data;

    public abstract class RevenueAdsAddon : Addon, IRevenueAdsAddon
    {
        /// <summary>
        /// Each m_request* flag is true from its Request call until the matching coroutine has run
        /// the hook; while it is set, further requests of that kind are ignored.
        /// </summary>
        private Boolean m_requestFetchBannerAd;
        private Boolean m_requestShowTopBannerAd;
        private Boolean m_requestShowBottomBannerAd;
        private Boolean m_requestHideBannerAd;
        private Boolean m_requestHideAndRefreshBannerAd;

        private Boolean m_requestFetchIncentivizedAd;
        /// <summary>
        /// While true, RequestShowIncentivizedAd returns false instead of queuing a second show.
        /// </summary>
        private Boolean m_showIncentivizedAdInProgress;

        private Boolean m_requestFetchInterstitialAd;
        private Boolean m_showInterstitialAd;
        /// <summary>
        /// Handle of the wake-up coroutine running on GameApp; being non-null also marks the timer
        /// as started, so later game events do not start a second one.
        /// </summary>
        private IEnumerator m_wakeupCoroutine;

        private Boolean m_requestFetchVideoAd;
        private Boolean m_requestShowVideoAd;

        /// <summary>
        /// Obtained from GetBackEndAddon during InitializeImpl; this add-on counts as initialized
        /// only if the backend does.
        /// </summary>
        protected IBackendAddon m_backend;
        /// <summary>
        /// Starts false, is set by WakeUpCoroutine and is consumed by RequestShowInterstitialAd;
        /// subclasses can read or set it directly.
        /// </summary>
        protected Boolean       m_interestitialAllowed;


        // methods
        protected abstract void FetchBannerAdImpl                 ();
        /// <summary>
        /// Every *Impl hook runs only from its deferred coroutine, so at most one call per action
        /// is pending at a time.
        /// </summary>
        protected abstract void ShowTopBannerAdImpl               ();
        protected abstract void ShowBottomBannerAdImpl            ();
        protected abstract void HideBannerAdImpl                  ();
        protected abstract void HideAndRefreshBannerAdImpl        ();

        protected abstract void FetchIncentivizedAdImpl           ();
        protected abstract void ShowIncentivizedAdImpl            ();

        protected abstract void FetchInterstitialAdImpl           ();
        protected abstract void ShowInterstitialAdImpl            ();

        protected abstract void FetchVideoAdImpl                  ();
        protected abstract void ShowVideoAdImpl                   ();


        /// <summary>
        /// The config passed in is later read back through AddonConfig and cast to
        /// RevenueAdsAddonConfig in WakeUpCoroutine.
        /// </summary>
        protected RevenueAdsAddon ( RevenueAdsAddonConfig _config ) : base( _config ) {}


        // banner ad
        private void InitializeImpl_BannerAd ( GameApp _theApp )
        {
            m_requestFetchBannerAd          = false;
            m_requestShowTopBannerAd        = false;
            m_requestShowBottomBannerAd     = false;
            m_requestHideBannerAd           = false;
            m_requestHideAndRefreshBannerAd = false;
        }

        private void DeinitializedImpl_BannerAd ()
        {
            m_requestFetchBannerAd          = false;
            m_requestShowTopBannerAd        = false;
            m_requestShowBottomBannerAd     = false;
            m_requestHideBannerAd           = false;
            m_requestHideAndRefreshBannerAd = false;
        }

        public void RequestFetchBannerAd ()
        {
            // Calls made before the coroutine runs are dropped; for example, three calls in one
            // frame give a single FetchBannerAdImpl call on the next frame.
            if ( m_requestFetchBannerAd ) { return; }

            m_requestFetchBannerAd = true;
            StartCoroutine ( FetchBannerAd () );
        }

        public void RequestShowTopBannerAd ()
        {
            if ( m_requestShowTopBannerAd ) { return; }

            m_requestShowTopBannerAd = true;
            StartCoroutine ( ShowTopBannerAd () );
        }

        public void RequestShowBottomBannerAd ()
        {
            if ( m_requestShowBottomBannerAd ) { return; }

            m_requestShowBottomBannerAd = true;
            StartCoroutine ( ShowBottomBannerAd () );
        }

        public void RequestHideBannerAd ()
        {
            if ( m_requestHideBannerAd ) { return; }

            m_requestHideBannerAd = true;
            StartCoroutine ( HideBannerAd () );
        }

        public void RequestHideAndRefreshBannerAd ()
        {
            if ( m_requestHideAndRefreshBannerAd ) { return; }

            m_requestHideAndRefreshBannerAd = true;
            StartCoroutine ( HideAndRefreshBannerAd () );
        }

        private IEnumerator FetchBannerAd ()
        {
            // Yielding null defers the hook by one frame, which is what lets requests in the same
            // frame coalesce.
            yield return null;

            FetchBannerAdImpl ();
            // The flag is cleared only after the hook returns, so a request made from inside the
            // hook is still ignored.
            m_requestFetchBannerAd = false;
        }

        private IEnumerator ShowTopBannerAd ()
        {
            yield return null;

            ShowTopBannerAdImpl ();
            m_requestShowTopBannerAd = false;
        }

        private IEnumerator ShowBottomBannerAd ()
        {
            yield return null;

            ShowBottomBannerAdImpl ();
            m_requestShowBottomBannerAd = false;            
        }

        private IEnumerator HideBannerAd ()
        {
            yield return null;

            HideBannerAdImpl ();
            m_requestHideBannerAd = false;
        }

        private IEnumerator HideAndRefreshBannerAd ()
        {
            yield return null;

            HideAndRefreshBannerAdImpl ();
            m_requestHideAndRefreshBannerAd = false;
        }


        // incentivized ad
        private void InitializeImpl_IncentivizedAd ( GameApp _theApp )
        {
            m_requestFetchIncentivizedAd   = false;
            m_showIncentivizedAdInProgress = false;
        }

        private void DeinitializedImpl_IncentivizedAd ()
        {
            m_requestFetchIncentivizedAd   = false;
            m_showIncentivizedAdInProgress = false;
        }

        public void RequestFetchIncentivizedAd ()
        {
            if ( m_requestFetchIncentivizedAd ) { return; }

            m_requestFetchIncentivizedAd = true;
            StartCoroutine ( FetchIncentivizedAd () );
        }

        /// <summary>
        /// True means only that ShowIncentivizedAdImpl will be called next frame, not that an ad
        /// was displayed.
        /// </summary>
        public Boolean RequestShowIncentivizedAd ()
        {
            if ( m_showIncentivizedAdInProgress ) { return false; }

            m_showIncentivizedAdInProgress = true;
            StartCoroutine ( ShowIncentivizedAd () );
            return true;
        }

        private IEnumerator FetchIncentivizedAd ()
        {
            yield return null;

            FetchIncentivizedAdImpl ();
            m_requestFetchIncentivizedAd = false;
        }

        private IEnumerator ShowIncentivizedAd ()
        {
            yield return null;

            ShowIncentivizedAdImpl ();
            // Cleared as soon as the hook returns, so another show can be queued right away.
            m_showIncentivizedAdInProgress = false;
        }


        // interstitial ad
        private void InitializeImpl_InterestitialAd ( GameApp _theApp )
        {
            m_requestFetchInterstitialAd = false;
            m_showInterstitialAd         = false;

            // These game events start the interstitial wake-up timer.
            _theApp.OnGameNewEvent    .AddListener ( OnGameNewEventHandler );
            _theApp.OnGameLoadedEvent .AddListener ( OnGameLoadedEventHandler );
        }

        private void DeinitializedImpl_InterestitialAd ()
        {
            // If GameApp is already gone, the listeners and the coroutine went with it, so only
            // the handle is dropped.
            if ( !GameApp.IsInstanceValid ) { m_wakeupCoroutine = null; return; }

            var app = GameApp.Instance;
            {
                app.OnGameLoadedEvent . RemoveListener ( OnGameLoadedEventHandler );
                app.OnGameNewEvent    . RemoveListener ( OnGameNewEventHandler );

                // The coroutine runs on GameApp, so it has to be stopped there, using the same
                // IEnumerator instance.
                if ( m_wakeupCoroutine != null ) { app.StopCoroutine ( m_wakeupCoroutine ); }
            }

            m_requestFetchInterstitialAd = false;
            m_showInterstitialAd         = false;
            // Clearing the handle lets a later game event start a fresh timer.
            m_wakeupCoroutine            = null;
        }

        public void RequestFetchInterstitialAd ()
        {
            if ( m_requestFetchInterstitialAd ) { return; }

            m_requestFetchInterstitialAd = true;
            StartCoroutine ( FetchInterstitialAd () );
        }

        public Boolean RequestShowInterstitialAd ()
        {
            // Two gates apply: no show may be pending, and permission must have been granted.
            if ( m_showInterstitialAd ) { return false; }
            if ( !m_interestitialAllowed ) { return false; }

            m_showInterstitialAd    = true;
            // Permission is used up at once, and it is restored only on the timer's next tick,
            // which counts from when the timer started, not from the show. With a delay of 300, a
            // show at 310 s is followed by the next permission at 600 s.
            m_interestitialAllowed  = false;
            StartCoroutine ( ShowInterstitialAd () );
            return true;
        }

        /// <summary>
        /// Loops until stopped in DeinitializedImpl_InterestitialAd; several ticks without a show
        /// still leave a single permission, since the flag does not count.
        /// </summary>
        private IEnumerator WakeUpCoroutine ()
        {
            var delay = ( ( RevenueAdsAddonConfig ) AddonConfig ).InterestitialDelay;

            while ( true )
            {
                // The real-time wait ignores Time.timeScale, so setting the time scale to zero
                // does not pause the countdown; the uint delay converts implicitly to float.
                yield return new WaitForSecondsRealtime ( delay );
                m_interestitialAllowed = true;
            }
        }

        private IEnumerator FetchInterstitialAd ()
        {
            yield return null;

            FetchInterstitialAdImpl ();
            m_requestFetchInterstitialAd = false;
        }

        private IEnumerator ShowInterstitialAd ()
        {
            yield return null;

            ShowInterstitialAdImpl ();
            m_showInterstitialAd = false;
        }

        private void OnGameNewEventHandler ()
        {
            if ( !GameApp.IsInstanceValid ) { return; }
            // The timer starts only once, so later new or loaded games do not reset the countdown.
            if ( m_wakeupCoroutine != null ) { return; }

            var    or = GameApp.Instance;
            // The user data is looked up by the config's AddonName and cast, so the stored data
            // for that name must be a RevenueAdsAddonUserData.
            var          data          = ( RevenueAdsAddonUserData ) or.UserMgr.GetCurrentUser.GetAddonData ( AddonConfig.AddonName );
            // Payers never get a timer, so m_interestitialAllowed stays false for them and
            // RequestShowInterstitialAd returns false.
            if     ( data.UserIsPayer.StoredValue ) { return; }

            m_wakeupCoroutine = WakeUpCoroutine ();
            or.StartCoroutine ( m_wakeupCoroutine );
        }

        private void OnGameLoadedEventHandler ( Boolean _success )
        {
            // A failed load does not start the timer.
            if ( _success ) { OnGameNewEventHandler (); }
        }


        // video ad
        private void InitializeImpl_VideoAd ( GameApp _theApp )
        {
            m_requestFetchVideoAd   = false;
            m_requestShowVideoAd    = false;
        }

        private void DeinitializedImpl_VideoAd ()
        {
            m_requestFetchVideoAd   = false;
            m_requestShowVideoAd    = false;
        }

        public void RequestFetchVideoAd ()
        {
            if ( m_requestFetchVideoAd ) { return; }

            m_requestFetchVideoAd = true;
            StartCoroutine ( FetchVideoAd () );
        }

        public Boolean RequestShowVideoAd ()
        {
            // Same gate as the incentivized show: false while a show is still queued.
            if ( m_requestShowVideoAd ) { return false; }

            m_requestShowVideoAd = true;
            StartCoroutine ( ShowVideoAd () );
            return true;
        }

        private IEnumerator FetchVideoAd ()
        {
            yield return null;

            FetchVideoAdImpl ();
            m_requestFetchVideoAd = false;
        }

        private IEnumerator ShowVideoAd ()
        {
            yield return null;

            ShowVideoAdImpl ();
            m_requestShowVideoAd = false;
        }


        // Overrides
        protected override IEnumerator InitializeImpl ( GameApp _theApp )
        {
            yield return null;
            // All setup happens one frame after initialization begins.
            m_backend = GetBackEndAddon ();

            InitializeImpl_BannerAd     ( _theApp );
            InitializeImpl_IncentivizedAd ( _theApp );
            InitializeImpl_InterestitialAd ( _theApp );
            InitializeImpl_VideoAd      ( _theApp );

            // Initialization success mirrors the backend's state at this moment.
            IsInitialized = m_backend.IsInitialized;
        }

        protected override void DeinitializedImpl ()
        {
            // Tears the formats down in the reverse of their setup order.
            DeinitializedImpl_VideoAd ();            
            DeinitializedImpl_InterestitialAd ();            
            DeinitializedImpl_IncentivizedAd ();            
            DeinitializedImpl_BannerAd ();            

            m_backend = null;
        }

        private void StartCoroutine ( IEnumerator _routine )
        {
            // Every deferred request runs on the GameApp instance; when no valid instance exists,
            // the routine is never started.
            if ( GameApp.IsInstanceValid ) { GameApp.Instance.StartCoroutine ( _routine ); }
        }
    }
}
