/*
 * Keeps a TextMeshPro label showing a string that a subclass builds from the current user's
 * wallet. OnEnable runs only when the app singleton is valid. It subscribes to the app's new-game,
 * loaded and saved events, the in-app addon's purchase-success event and the wallet's
 * currency-change event, and OnDisable removes them all. Every handler simply redraws the label,
 * and nothing is written while no wallet is held.
 */
using UnityEngine;
using TMPro;

using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons;

using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Revenue.IAP.Addons.Config;
using GameLibrary.Revenue.IAP.Addons.Data;

using DRATAVIO.ECDS2017.SaveGame.Config;
using DRATAVIO.ECDS2017.SaveGame.Data;

namespace DRATAVIO.ECDS2017.UI.Utils
{
    [RequireComponent(typeof(TMP_Text))]
    public abstract class WalletDataDisplay : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, this also gates UpdateLabel, and subclasses
        /// can read it in GetData2Display.
        /// </summary>
        protected ECDS2017Wallet m_theWallet;
        TMP_Text m_displayLabel;

        GameApp m_theApp;
        RevenueInAppBackendAddon m_theInAppAddon;

        // ------------------------------------------------
        // Abstract functions
        // ------------------------------------------------
        protected abstract string GetData2Display();

        // ------------------------------------------------
        // MonoBehaviour functions
        // ------------------------------------------------
        void Awake()
        {
            // Fetched in Awake, so it exists before OnEnable and Start call UpdateLabel;
            // RequireComponent ensures the TMP_Text is present.
            m_displayLabel = GetComponent<TMP_Text>();
        }

        void Start()
        {
            UpdateLabel();
        }

        void OnEnable()
        {
            // If the app is not valid, m_theApp stays null, so OnDisable skips the app-level
            // removals as well.
            if (GameApp.IsInstanceValid)
            {
                m_theApp = GameApp.Instance;

                m_theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
                m_theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);
                m_theApp.OnGameSavedEvent.AddListener(OnGameSavedEventHandler);

                // When the addon is absent or of another type, the as-cast gives null and
                // purchases are not listened to.
                m_theInAppAddon = m_theApp.GetAddon<IBackendAddon>(RevenueInAppBackendAddon.ADDON_TOKEN) as RevenueInAppBackendAddon;
                if (m_theInAppAddon != null)
                {
                    (m_theInAppAddon.AddonConfig as RevenueInAppBackendAddonConfig).OnInAppPurchaseSuccessEvent.AddListener(OnInAppPurchaseEventHandler);
                }

                UserData theUser = m_theApp.UserMgr.GetCurrentUser;
                if (theUser != null)
                {
                    // Any other wallet type casts to null, so every later refresh leaves the label
                    // unchanged.
                    m_theWallet = theUser.Wallet as ECDS2017Wallet;
                    if (m_theWallet != null)
                    {
                        m_theWallet.OnCurrencyChangeEvent.AddListener(OnCurrencyChangeEventHandler);
                    }

                    // Setting data when start receiving events.
                    UpdateLabel();
                }
            }
        }

        /// <summary>
        /// References are nulled after their listeners are removed, so the next OnEnable subscribes
        /// afresh instead of adding duplicates.
        /// </summary>
        void OnDisable()
        {
            // Unregistering from events.
            if (m_theWallet != null)
            {
                m_theWallet.OnCurrencyChangeEvent.RemoveListener(OnCurrencyChangeEventHandler);
                m_theWallet = null;
            }

            if (m_theApp != null)
            {
                if (m_theInAppAddon != null)
                {
                    (m_theInAppAddon.AddonConfig as RevenueInAppBackendAddonConfig).OnInAppPurchaseSuccessEvent.RemoveListener(OnInAppPurchaseEventHandler);
                }

                m_theApp.OnGameSavedEvent.RemoveListener(OnGameSavedEventHandler);
                m_theApp.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
                m_theApp.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
                m_theApp = null;
            }
        }

        // ------------------------------------------------
        // Events handlers
        // ------------------------------------------------
        void OnCurrencyChangeEventHandler(string _currencyName)
        {
            // Handlers ignore their arguments, so the currency name and success flags never filter
            // a refresh.
            UpdateLabel();
        }

        void OnGameNewEventHandler()
        {
            UpdateLabel();
        }

        void OnGameLoadedEventHandler(bool _bOk)
        {
            UpdateLabel();
        }

        void OnGameSavedEventHandler(bool _bOk)
        {
            UpdateLabel();
        }

        void OnInAppPurchaseEventHandler(InAppPurchaseItem _item)
        {
            UpdateLabel();
        }

        // ------------------------------------------------
        // Internal functions
        // ------------------------------------------------
        void UpdateLabel()
        {
            // GetData2Display is only called with a non-null wallet.
            if (m_theWallet != null)
            {
                m_displayLabel.text = GetData2Display();
            }
        }
    }
}
