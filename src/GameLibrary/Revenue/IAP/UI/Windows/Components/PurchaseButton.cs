/*
 * Base class for IAP UI buttons. Awake caches the required Button. While the button is enabled,
 * its click is wired to the subclass's OnClickHandler and the addon found by token is kept in
 * m_theAddon. Disabling the button undoes both.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.Revenue.IAP.Addons;
using GameLibrary.Core.Addons.Interfaces;

namespace GameLibrary.Revenue.IAP.UI.Windows.Components
{
    [RequireComponent(typeof(Button))]
    public abstract class PurchaseButton : MonoBehaviour
    {
        private Button m_theButton;
        protected RevenueInAppBackendAddon m_theAddon;

        protected abstract void OnClickHandler();
        
        protected virtual void Awake()
        {
            // ** COMPONENT MUST BE IN OUR COMPONENT
            m_theButton = this.GetComponent<Button>();
        }
        protected virtual void OnEnable()
        {
            if(Singleton<GameApp>.IsInstanceValid)
            {
                // OnEnable runs after Awake, so m_theButton is already set, provided that
                // subclasses overriding Awake call base.Awake, as BuyProductButton does.
                m_theButton.onClick.AddListener(OnClickHandler);
                // This is null when no addon of this type is registered under the token, so
                // subclasses check it before use.
                m_theAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(
                    RevenueInAppBackendAddon.ADDON_TOKEN) as RevenueInAppBackendAddon;
            }
        }
        protected virtual void OnDisable()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                // When the singleton is no longer valid, the listener is left attached and the
                // addon reference is kept.
                m_theButton.onClick.RemoveListener(OnClickHandler);
                m_theAddon = null;
            }
        }
    }
} // GameLibrary.Revenue.IAP.UI.Windows.Components
