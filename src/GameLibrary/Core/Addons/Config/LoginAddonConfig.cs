/*
 * Config base for login addons: it holds the UnityEvents that report login, user-data updates and
 * logout, and the payload classes they carry. Each payload extends OnAddonEventData, so listeners
 * can read the owning addon's name through PlatformName along with the user details.
 */
using System.Collections.Generic;
using GameLibrary.Core.SaveGame.Data;
using UnityEngine.Events;

namespace GameLibrary.Core.Addons.Config
{
    public abstract class LoginAddonConfig : AddonConfig
    {
        #region Event Data
        public class OnLoginEventData : OnAddonEventData
        {
            public string UserId;
            /// <summary>
            /// Created with the object and readonly, so callers fill it rather than replace it, and
            /// it is never null.
            /// </summary>
            public readonly Dictionary<string, object> Params = new Dictionary<string, object>();

            public OnLoginEventData(Addon _owner)
                : base(_owner)
            {
            }
        }

        public class OnUpdatedUserEventData : OnAddonEventData
        {
            /// <summary>
            /// Assigned once in the constructor, so it starts empty and is never null.
            /// </summary>
            public readonly List<string> ChangedProperties;
            public AddonUserData UserData;

            public OnUpdatedUserEventData(Addon _owner)
                : base(_owner)
            {
                this.ChangedProperties = new List<string>();
            }
        }

        public class OnLogoutEventData : OnAddonEventData
        {
            public string UserId;

            public OnLogoutEventData(Addon _owner)
                : base(_owner)
            {
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// These concrete non-generic subclasses let Unity serialize the events and show them in
        /// the inspector.
        /// </summary>
        [System.Serializable]
        public class LoginEvent : UnityEvent<OnLoginEventData>
        {
        }

        [System.Serializable]
        public class UpdatedUserDataEvent : UnityEvent<OnUpdatedUserEventData>
        {
        }

        [System.Serializable]
        public class LogoutEvent : UnityEvent<OnLogoutEventData>
        {
        }

        public LoginEvent OnLoginEvent;
        public UpdatedUserDataEvent OnUpdatedUserDataEvent;
        public LogoutEvent OnLogoutEvent;

        public override string AddonName => this.GetType().Name.Replace("LoginAddonConfig", string.Empty);
        public override int Ring => 1;
        public bool AutoLogin;

        #endregion
    }
}
