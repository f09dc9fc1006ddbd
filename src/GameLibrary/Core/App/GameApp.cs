using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Logic;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.App
{
    /// <summary>
    /// The application root. It lives in the first scene with its addon configs: at start it builds each
    /// addon from its config, initializes them ring by ring, creates the game manager and becomes ready.
    /// </summary>
    public sealed class GameApp : PersistentSingleton<GameApp>
    {
        #region Inspector

        [Header("Addons")]
        public AddonConfig[] AddonConfigs;

        [Header("Logic")]
        public string GameManagerClassName = typeof(GameManager).FullName;

        [Header("Events")]
        public UnityEvent OnAppReadyEvent;

        #endregion

        #region private members

        private readonly List<Addon> m_addons = new List<Addon>();
        private GameManager m_gameManager;

        #endregion

        #region public properties

        public bool IsReady { get; private set; }

        #endregion

        #region addons

        /// <summary>
        /// Called by each addon as it is built
        /// </summary>
        public void RegisterAddon(Addon _addon)
        {
            if (!m_addons.Contains(_addon))
                m_addons.Add(_addon);
        }

        /// <summary>
        /// The addon of type T whose config names it _token
        /// </summary>
        public T GetAddon<T>(string _token) where T : class
        {
            return m_addons.FirstOrDefault(_addon => _addon is T && _addon.AddonConfig.AddonName == _token) as T;
        }

        public IEnumerable<T> GetAddons<T>()
        {
            return m_addons.OfType<T>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Runs an iterator and the iterators it yields to their end, without waiting for frames
        /// </summary>
        public static void ConsumeIterator(IEnumerator _iterator)
        {
            while (_iterator.MoveNext())
            {
                var nested = _iterator.Current as IEnumerator;
                if (nested != null)
                    ConsumeIterator(nested);
            }
        }

        #endregion

        #region unity messages

        private IEnumerator Start()
        {
            foreach (var config in AddonConfigs)
            {
                UnityEngine.Debug.Log("[GameApp] Creating addon " + config.AddonName);
                config.CreateAddon();
            }

            var rings = m_addons.Where(_addon => _addon.AddonConfig.InitializeOnLoad)
                                .GroupBy(_addon => _addon.AddonConfig.Ring)
                                .OrderBy(_ring => _ring.Key);

            foreach (var ring in rings)
            {
                // the addons of one ring initialize together; the next ring waits for them all
                var running = ring.Select(_addon => StartCoroutine(InitializeAddon(_addon))).ToList();
                foreach (var coroutine in running)
                    yield return coroutine;
            }

            m_gameManager = (GameManager)Activator.CreateInstance(Type.GetType(GameManagerClassName));
            UnityEngine.Debug.Log("[GameApp] Initializing the game manager " + m_gameManager.GetType().Name);
            m_gameManager.Initialize(this);

            IsReady = true;
            UnityEngine.Debug.Log("[GameApp] The app is ready");
            OnAppReadyEvent.Invoke();
        }

        private IEnumerator InitializeAddon(Addon _addon)
        {
            var config = _addon.AddonConfig;
            UnityEngine.Debug.Log("[GameApp] Initializing addon " + config.AddonName + " (" + _addon.GetType().Name + ", ring " + config.Ring + ")");

            yield return StartCoroutine(_addon.Initialize(this));

            var backend = _addon as IBackendAddon;
            if (backend != null)
                _addon.SetData(backend.CreateAddonData());

            UnityEngine.Debug.Log("[GameApp] Addon " + config.AddonName + (_addon.IsInitialized ? " initialized" : " failed to initialize"));
        }

        private void OnApplicationQuit()
        {
            if (m_gameManager != null)
            {
                m_gameManager.Terminate(this);
                m_gameManager = null;
            }

            foreach (var addon in m_addons.OrderByDescending(_addon => _addon.AddonConfig.Ring))
            {
                UnityEngine.Debug.Log("[GameApp] Deinitializing addon " + addon.AddonConfig.AddonName);
                addon.Deinitialize();
            }

            IsReady = false;
        }

        #endregion
    }
}
