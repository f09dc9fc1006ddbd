/*
 * Base for login addons: each request to create a user, log in or log out is checked and then
 * handed to a subclass hook, and the Build methods supply the event data. Initialization fetches
 * the backend addon through Addon.GetBackEndAddon and copies its IsInitialized state. Requests are
 * accepted only if the backend was already initialized at that moment. Deinitialization drops the
 * backend reference.
 */
using System.Collections;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.Addons.Interfaces.EventData.Login;
using GameLibrary.Core.App;
using GameLibrary.Core.Data;
using UnityEngine;

namespace GameLibrary.Core.Addons
{
    public abstract class LoginAddon : Addon, ILoginAddon
    {
        #region constructors

        protected LoginAddon(LoginAddonConfig _config)
            : base(_config)
        {
        }

        #endregion

        #region public properties

        public abstract bool IsLogged { get; }

        #endregion
        #region protected hooks

        /// <summary>
        /// Build the event data for creation request call
        /// </summary>
        /// <returns></returns>
        public abstract ICreateUserEventData BuildCreateUserEventData();

        /// <summary>
        /// Builds the event data for login request call
        /// </summary>
        /// <returns></returns>
        public abstract ILoginEventData BuildLoginEventData();

        /// <summary>
        /// Build the event data for logout event
        /// </summary>
        /// <returns></returns>
        public abstract ILogoutEventData BuildLogoutEventData();

        #endregion

        #region public methods

        /// <summary>
        /// Returns false without calling the hook if this addon is not initialized or the data
        /// fails IsValid; otherwise returns the hook's result. RequestLogin and RequestLogout make
        /// the same two checks.
        /// </summary>
        public bool RequestCreateUserAndLogin(ICreateUserEventData _data)
        {
            if (!IsInitialized)
            {
                return false;
            }

            if (!_data.IsValid())
            {
                return false;
            }

            return RequestCreateUserAndLoginImpl(_data);
        }

        public bool RequestLogin(ILoginEventData _data)
        {
            if (!IsInitialized)
            {
                return false;
            }

            if (!_data.IsValid())
            {
                return false;
            }

            return RequestLoginImpl(_data);
        }

        public bool RequestLogout(ILogoutEventData _data)
        {
            if (!IsInitialized)
            {
                return false;
            }

            if (!_data.IsValid())
            {
                return false;
            }

            return RequestLogoutImpl(_data);
        }

        #endregion

        #region addon implementation

        protected override IEnumerator InitializeImpl(GameApp _instance)
        {
            // Waits one frame before looking up the backend.
            yield return null;

            m_backend = GetBackEndAddon();

            // Copied once here: if the backend finishes initializing later, this addon stays
            // uninitialized, and a later call to Addon.Initialize runs this method again because
            // the flag is still false.
            IsInitialized = m_backend.IsInitialized;
        }

        protected override void DeinitializedImpl()
        {
            m_backend = null;
        }

        /// <summary>
        /// Set by InitializeImpl and cleared by DeinitializedImpl, which Addon.Deinitialize calls
        /// only while the addon is initialized.
        /// </summary>
        protected IBackendAddon m_backend;

        protected abstract bool RequestCreateUserAndLoginImpl(ICreateUserEventData _data);
        protected abstract bool RequestLoginImpl(ILoginEventData _data);
        protected abstract bool RequestLogoutImpl(ILogoutEventData _data);

        #endregion

    }
}
