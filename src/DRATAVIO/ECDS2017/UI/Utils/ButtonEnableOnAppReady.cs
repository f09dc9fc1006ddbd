/*
 * Keeps the required Button non-interactable until the app reports ready. With
 * EnableOnlyIfHaveSave set, the button is enabled only if a game can be loaded. The button is
 * disabled in Awake, the app-ready listener is added in Start, and OnEnable re-checks readiness,
 * so a button enabled after the event already fired still updates. The listener is removed on
 * destroy.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.UI;
using GameApp = GameLibrary.Core.App.GameApp;

namespace DRATAVIO.ECDS2017.UI.Utils
{
    [RequireComponent(typeof(Button))]
    public class ButtonEnableOnAppReady : MonoBehaviour
    {
        #region Public Inspector Variables

        public bool EnableOnlyIfHaveSave;

        #endregion

        #region Private Attributes

        private Button m_theButton;

        #endregion

        #region MonoBehaviour implementation

        void Awake()
        {
            m_theButton = GetComponent<Button>();
            // Disabled at once so the button can't be clicked before the readiness check runs.
            m_theButton.interactable = false;
        }

        void Start()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                Singleton<GameApp>.Instance.OnAppReadyEvent.AddListener(OnAppReadyEventHandler);
            }
            else
            {
                // Without the app the button stays non-interactable, because no listener is
                // registered.
                Debug.LogError("[ButtonEnableOnAppReady] - Can´t grab the Application");
            }
        }

        void OnEnable()
        {
            if (GameApp.Instance.IsReady)
            {
                OnAppReadyEventHandler();   
            }
        }


        void OnDestroy()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                Singleton<GameApp>.Instance.OnAppReadyEvent.RemoveListener(OnAppReadyEventHandler);
            }
        }
        #endregion

        #region Private Implementation

        private void OnAppReadyEventHandler()
        {
            // With the flag set and no loadable game, the button stays non-interactable even after
            // ready.
            m_theButton.interactable = EnableOnlyIfHaveSave? GameApp.Instance.CanLoadGame : true;
        }
        #endregion
    }
}
