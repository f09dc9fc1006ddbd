using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.App;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;

namespace GameLibrary.Core.SaveGame
{
    /// <summary>
    /// The users of the game and which one plays: the GameApp saves and loads them as one container
    /// </summary>
    [DataClass("Users")]
    public sealed class UserManager : DataContainer, IUserManager
    {
        #region data

        [Child("Users")]
        private Dictionary<string, UserData> m_users = null;

        [Data("Current User", 0u, "")]
        private string m_currentUserId = null;

        #endregion

        /// <summary>
        /// The class of the users it creates
        /// </summary>
        internal Type UserType = typeof(UserData);

        #region IUserManager

        public bool IsMultiUserCapable
        {
            get { return true; }
        }

        public UserData GetCurrentUser
        {
            get
            {
                UserData user;
                m_users.TryGetValue(m_currentUserId, out user);
                return user;
            }
        }

        /// <summary>
        /// Creates a user, who becomes the current one, made ready to play (PostLoad); the game hears of
        /// the new game by OnGameNewEvent
        /// </summary>
        public void AddNewUser(bool _save)
        {
            var id = ShortGuid.NewGuid().ToString();
            m_users.Add(id, (UserData)Activator.CreateInstance(UserType));
            m_currentUserId = id;
            GetCurrentUser.PostLoad();

            if (_save)
                GameApp.Instance.RequestSaveGame();
            GameApp.Instance.OnGameNewEvent.Invoke();
        }

        /// <summary>
        /// Makes a known user the current one; the game hears of the switch as of a loaded game
        /// </summary>
        public UserData SetCurrentUser(ShortGuid _userId)
        {
            var id = _userId.ToString();
            if (m_users.ContainsKey(id))
            {
                m_currentUserId = id;
                GameApp.Instance.OnGameLoadedEvent.Invoke(true);
            }
            return GetCurrentUser;
        }

        public ShortGuid[] GetUserIds()
        {
            return m_users.Keys.Select(ShortGuid.Parse).ToArray();
        }

        public UserData GetUser(ShortGuid _userId)
        {
            UserData user;
            m_users.TryGetValue(_userId.ToString(), out user);
            return user;
        }

        /// <summary>
        /// Deletes a user; when it was the current one, the first user left becomes current
        /// </summary>
        public void DelUser(ShortGuid _userId, bool _save)
        {
            var id = _userId.ToString();
            if (!m_users.Remove(id))
                return;

            if (m_currentUserId == id)
                m_currentUserId = m_users.Keys.FirstOrDefault() ?? string.Empty;

            if (_save)
                GameApp.Instance.RequestSaveGame();
        }

        #endregion
    }
}
