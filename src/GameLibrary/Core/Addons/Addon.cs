using System.Collections;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.Addons
{
    public abstract class Addon : IAddon
    {
        #region public properties

        public bool IsInitialized { get; protected set; }
        public AddonData AddonData { get; private set; }
        public AddonConfig AddonConfig { get; private set; }

        #endregion

        #region constructors

        /// <summary>
        /// constructor to be passed from the addon config
        /// </summary>
        /// <param name="_config"></param>
        protected Addon(AddonConfig _config)
        {
            this.AddonConfig = _config;

            if (GameApp.IsInstanceValid)
            {
                GameApp.Instance.RegisterAddon(this);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Ready function called when the addon is ready to initialize
        /// </summary>
        /// <param name="_theApp">The app that is initializing the addon</param>
        /// <returns></returns>
        public IEnumerator Initialize(GameApp _theApp)
        {
            if (!IsInitialized)
            {
                yield return _theApp.StartCoroutine(InitializeImpl(_theApp));
            }
        }

        /// <summary>
        /// Set the data after the addon is initialized
        /// </summary>
        /// <param name="_addonData"></param>
        public void SetData(AddonData _addonData)
        {
            AddonData = _addonData;
        }

        /// <summary>
        /// Deinitlize function to call when exiting the app
        /// </summary>
        public void Deinitialize()
        {
            if (IsInitialized)
            {
                DeinitializedImpl();

                IsInitialized = false;
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Get the backend addon for this addon to use
        /// </summary>
        /// <returns></returns>
        protected IBackendAddon GetBackEndAddon()
        {
            if (GameApp.IsInstanceValid)
                return GameApp.Instance.GetAddon<IBackendAddon>(AddonConfig.AddonName);

            return null;
        }

        #endregion

        #region implementation

        /// <summary>
        /// Function to inherit for the addon initialization logic
        /// </summary>
        /// <param name="_theApp">The app that is initializing the addon</param>
        /// <returns></returns>
        protected abstract IEnumerator InitializeImpl(GameApp _theApp);

        /// <summary>
        /// Inheritance function to use before de-initialzing an addon
        /// </summary>
        protected abstract void DeinitializedImpl();



        #endregion
    }
}
