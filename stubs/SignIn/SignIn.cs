// Stand-in for a sign-in service, compiled into the game assembly because it is made of the game's
// addon types: SignInBackendAddon is the service (accounts by user name, kept while the app runs),
// SignInLoginAddon the LoginAddon that runs create user, login and logout through it and raises the
// LoginAddonConfig events (which LoginAddonProxy forwards to the scene).
using System;
using System.Collections;
using System.Collections.Generic;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Addons.Interfaces.EventData.Login;
using GameLibrary.Core.App;

namespace SignIn
{
    /// <summary>
    /// The request data of create user, login and logout: a user name and password
    /// </summary>
    public sealed class SignInEventData : ICreateUserEventData, ILoginEventData, ILogoutEventData
    {
        public string UserName;
        public string Password;

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(UserName);
        }
    }

    public sealed class SignInBackendAddonConfig : BackendAddonConfig
    {
        public override Type GetAddonType { get { return typeof(SignInBackendAddon); } }

        public override Addon CreateAddon()
        {
            return new SignInBackendAddon(this);
        }
    }

    public sealed class SignInBackendAddon : BackendAddon
    {
        private readonly Dictionary<string, string> m_accounts = new Dictionary<string, string>();

        public SignInBackendAddon(SignInBackendAddonConfig _config) : base(_config) { }

        public override AddonData CreateAddonData()
        {
            return new AddonData();
        }

        /// <summary>False when the name is taken</summary>
        public bool CreateAccount(string _name, string _password)
        {
            if (m_accounts.ContainsKey(_name))
                return false;
            m_accounts.Add(_name, _password ?? string.Empty);
            return true;
        }

        public bool CheckPassword(string _name, string _password)
        {
            string password;
            return m_accounts.TryGetValue(_name, out password) && password == (_password ?? string.Empty);
        }

        protected override IEnumerator InitializeImpl(GameApp _theApp)
        {
            IsInitialized = true;
            yield break;
        }

        protected override void DeinitializedImpl()
        {
        }
    }

    public sealed class SignInLoginAddonConfig : LoginAddonConfig
    {
        public override Type GetAddonType { get { return typeof(SignInLoginAddon); } }

        public override Addon CreateAddon()
        {
            return new SignInLoginAddon(this);
        }
    }

    public sealed class SignInLoginAddon : LoginAddon
    {
        private string m_userId;

        public SignInLoginAddon(SignInLoginAddonConfig _config) : base(_config) { }

        private LoginAddonConfig Config { get { return (LoginAddonConfig)AddonConfig; } }
        private SignInBackendAddon Service { get { return (SignInBackendAddon)m_backend; } }

        public override bool IsLogged { get { return m_userId != null; } }

        public override ICreateUserEventData BuildCreateUserEventData() { return new SignInEventData(); }
        public override ILoginEventData BuildLoginEventData() { return new SignInEventData(); }
        public override ILogoutEventData BuildLogoutEventData() { return new SignInEventData { UserName = m_userId }; }

        protected override bool RequestCreateUserAndLoginImpl(ICreateUserEventData _data)
        {
            var data = (SignInEventData)_data;
            return Service.CreateAccount(data.UserName, data.Password) && RequestLoginImpl(data);
        }

        protected override bool RequestLoginImpl(ILoginEventData _data)
        {
            var data = (SignInEventData)_data;
            if (!Service.CheckPassword(data.UserName, data.Password))
                return false;
            m_userId = data.UserName;
            Config.OnLoginEvent.Invoke(new LoginAddonConfig.OnLoginEventData(this) { UserId = m_userId });
            return true;
        }

        protected override bool RequestLogoutImpl(ILogoutEventData _data)
        {
            if (!IsLogged)
                return false;
            var userId = m_userId;
            m_userId = null;
            Config.OnLogoutEvent.Invoke(new LoginAddonConfig.OnLogoutEventData(this) { UserId = userId });
            return true;
        }
    }
}
