using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Data.Serialization.Conflict;
using GameLibrary.Core.Data.Serialization.Interfaces;
using GameLibrary.Core.Logic;
using GameLibrary.Core.SaveGame;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.App
{
    /// <summary>
    /// The application root. It lives in the first scene with its addon configs: at start it builds each
    /// addon from its config, initializes them ring by ring, reads the app data, creates the game manager
    /// and becomes ready. It saves and loads the users and the app data through the configured serializer.
    /// </summary>
    public sealed class GameApp : PersistentSingleton<GameApp>
    {
        #region Events

        [Serializable]
        public class GameResultEvent : UnityEvent<bool>
        {
        }

        [Serializable]
        public class ConflictEvent : UnityEvent<IConflict>
        {
        }

        #endregion

        #region constants

        private const string APPDATA_CONTEXT = "AppData";
        private const string USERS_CONTEXT = "Users";
        private const string FOLDER_PARAMETER = "folder";

        /// <summary>
        /// Two saved copies written further apart than this are in conflict
        /// </summary>
        private const double CONFLICT_SECONDS = 2.0;

        #endregion

        #region Inspector

        [Header("Addons")]
        public AddonConfig[] AddonConfigs;

        [Header("Logic")]
        public string GameManagerClassName = typeof(GameManager).FullName;

        [Header("Save Game")]
        public string SerializerName = "JsonStream";
        public string AppDataClassName = typeof(SaveGameAppData).FullName;
        public string UserDataClassName = typeof(UserData).FullName;

        [Header("Events")]
        public UnityEvent OnAppReadyEvent;
        public UnityEvent OnGameNewEvent;
        public GameResultEvent OnGameLoadedEvent;
        public GameResultEvent OnGameSavedEvent;

        /// <summary>
        /// The two copies a serializer keeps differ: a listener chooses the one to load (ChooseA / ChooseB)
        /// </summary>
        public ConflictEvent OnGameConflictEvent;

        #endregion

        #region private members

        private readonly List<Addon> m_addons = new List<Addon>();
        private GameManager m_gameManager;
        private UserManager m_userManager;

        #endregion

        #region public properties

        public bool IsReady { get; private set; }

        /// <summary>
        /// There is a saved game to load
        /// </summary>
        public bool CanLoadGame { get; private set; }

        public IUserManager UserMgr
        {
            get { return m_userManager; }
        }

        public SaveGameAppData AppData { get; private set; }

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

        internal void OnHacked()
        {
            if (m_gameManager != null)
                m_gameManager.OnHacked();
        }

        #endregion

        #region save game

        /// <summary>
        /// The capabilities, with the chain of links, of the serializer addon of that name
        /// </summary>
        public DataSerializerCapa GetOverrideCAPA(string _serializerName)
        {
            var addon = GetAddon<IBackendAddon>(_serializerName) as SerializerBackendAddon;
            return addon == null ? null : addon.OverrideCAPA;
        }

        /// <summary>
        /// A new user, who becomes the current one, is created, made ready to play (PostLoad) and saved
        /// </summary>
        public void RequestNewGame()
        {
            StartCoroutine(NewGame());
        }

        public void RequestLoadGame()
        {
            StartCoroutine(LoadGame());
        }

        /// <summary>
        /// A game requested while the app starts is made once the app is ready, so that its listeners,
        /// which subscribe on OnAppReadyEvent, hear of it
        /// </summary>
        private IEnumerator NewGame()
        {
            yield return new WaitUntil(() => IsReady);

            if (m_userManager == null)
                m_userManager = CreateUserManager();
            m_userManager.AddNewUser(true);
            UnityEngine.Debug.Log("[GameApp] A new game was made");
        }

        public void RequestSaveGame(Action<bool> _onSaved = null)
        {
            bool saved = m_userManager != null && Write(USERS_CONTEXT, m_userManager);
            if (saved)
                CanLoadGame = true;

            OnGameSavedEvent.Invoke(saved);
            if (_onSaved != null)
                _onSaved(saved);
        }

        public void RequestSaveAppData()
        {
            Write(APPDATA_CONTEXT, AppData);
        }

        private UserManager CreateUserManager()
        {
            return new UserManager { UserType = Type.GetType(UserDataClassName) };
        }

        private Dictionary<string, object> Parameters()
        {
            return new Dictionary<string, object> { { FOLDER_PARAMETER, Application.persistentDataPath } };
        }

        private IEnumerator LoadGame()
        {
            yield return new WaitUntil(() => IsReady);

            UserManager users = null;
            yield return Read<UserManager>(USERS_CONTEXT, CreateUserManager(), _read => users = _read);

            if (users != null)
            {
                users.UserType = Type.GetType(UserDataClassName);
                m_userManager = users;
                if (m_userManager.GetCurrentUser != null)
                    m_userManager.GetCurrentUser.PostLoad();
            }

            UnityEngine.Debug.Log(users != null ? "[GameApp] The saved game was loaded" : "[GameApp] The saved game could not be loaded");
            OnGameLoadedEvent.Invoke(users != null);
        }

        /// <summary>
        /// Reads the app data, or makes it new, and hands each backend addon its part
        /// </summary>
        private IEnumerator LoadAppData()
        {
            var newData = (SaveGameAppData)Activator.CreateInstance(Type.GetType(AppDataClassName));
            SaveGameAppData data = null;
            yield return Read<SaveGameAppData>(APPDATA_CONTEXT, newData, _read => data = _read);
            AppData = data ?? newData;

            foreach (var addon in m_addons)
            {
                var backend = addon as IBackendAddon;
                if (backend == null)
                    continue;

                var token = addon.AddonConfig.AddonName;
                var addonData = AppData.GetAddonData(token);
                if (addonData == null)
                {
                    addonData = backend.CreateAddonData();
                    AppData.SetAddonData(token, addonData);
                }
                addon.SetData(addonData);
            }
        }

        private bool Write(string _context, DataContainer _data)
        {
            try
            {
                var writer = DataSerializerFactory.CreateWriter(SerializerName, Parameters(), GetOverrideCAPA(SerializerName));
                DataContainerFactory.Serialize(writer, _context, _context, _data);
                ConsumeIterator(writer.Close());
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GameApp] The " + _context + " could not be saved: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads a context through the configured serializer; when it keeps two copies that differ, the
        /// choice is offered by OnGameConflictEvent and the read waits for it
        /// </summary>
        private IEnumerator Read<T>(string _context, T _data, Action<T> _onRead) where T : DataContainer
        {
            DataSerializerReader reader;
            try
            {
                reader = DataSerializerFactory.CreateReader(SerializerName, Parameters(), GetOverrideCAPA(SerializerName));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GameApp] The " + _context + " could not be read: " + e.Message);
                _onRead(null);
                yield break;
            }

            var conflict = reader.Conflict;
            if (conflict != null)
            {
                var a = conflict.ConflictDataA;
                var b = conflict.ConflictDataB;
                var timeA = LastUpdated(a.UseSerializer ? a.SerializerName : null, a.Capa, _context);
                var timeB = LastUpdated(b.UseSerializer ? b.SerializerName : null, b.Capa, _context);
                a.LastUpdated = timeA ?? DateTime.MinValue;
                b.LastUpdated = timeB ?? DateTime.MinValue;

                if (timeA != null && timeB != null && Math.Abs((timeA.Value - timeB.Value).TotalSeconds) > CONFLICT_SECONDS)
                {
                    var choice = new ConflictChoice(conflict);
                    UnityEngine.Debug.Log("[GameApp] The two saved copies of the " + _context + " differ: waiting for a choice");
                    OnGameConflictEvent.Invoke(choice);
                    yield return new WaitUntil(() => choice.Chosen);
                }
                else if (timeA != null)
                {
                    conflict.ChooseA();
                }
                else
                {
                    conflict.ChooseB();
                }
            }

            try
            {
                _onRead(DataContainerFactory.Deserialize(reader, _context, _context, ref _data) ? _data : null);
                ConsumeIterator(reader.Close());
            }
            catch (Debug.NoDataException)
            {
                _onRead(null);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GameApp] The " + _context + " could not be read: " + e.Message);
                _onRead(null);
            }
        }

        private bool HasSavedData(string _context)
        {
            try
            {
                var conflict = DataSerializerFactory.CreateReader(SerializerName, Parameters(), GetOverrideCAPA(SerializerName)).Conflict;
                if (conflict != null)
                {
                    return LastUpdated(conflict.ConflictDataA.SerializerName, conflict.ConflictDataA.Capa, _context) != null
                        || LastUpdated(conflict.ConflictDataB.SerializerName, conflict.ConflictDataB.Capa, _context) != null;
                }
                return LastUpdated(SerializerName, GetOverrideCAPA(SerializerName), _context) != null;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GameApp] No serializer to read the " + _context + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// When the serializer's copy of the context was written, or null when there is none
        /// </summary>
        private DateTime? LastUpdated(string _serializerName, DataSerializerCapa _capa, string _context)
        {
            if (string.IsNullOrEmpty(_serializerName))
                return null;
            try
            {
                var reader = DataSerializerFactory.CreateReader(_serializerName, Parameters(), _capa);
                reader.CreateContext(_context);
                var lastUpdated = reader.ConflictData.LastUpdated;
                ConsumeIterator(reader.Close());
                return lastUpdated;
            }
            catch (Debug.NoDataException)
            {
                return null;
            }
        }

        /// <summary>
        /// The conflict as offered to the listeners: it tells the app when they have chosen
        /// </summary>
        private sealed class ConflictChoice : IConflict
        {
            private readonly IConflict m_conflict;

            public ConflictChoice(IConflict _conflict)
            {
                m_conflict = _conflict;
            }

            public bool Chosen { get; private set; }
            public ConflictData ConflictDataA { get { return m_conflict.ConflictDataA; } }
            public ConflictData ConflictDataB { get { return m_conflict.ConflictDataB; } }

            public void ChooseA()
            {
                m_conflict.ChooseA();
                Chosen = true;
            }

            public void ChooseB()
            {
                m_conflict.ChooseB();
                Chosen = true;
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

            yield return LoadAppData();
            CanLoadGame = HasSavedData(USERS_CONTEXT);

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

            UnityEngine.Debug.Log("[GameApp] Addon " + config.AddonName + (_addon.IsInitialized ? " initialized" : " failed to initialize"));
        }

        /// <summary>
        /// The app goes with the player: its windows have let go of the addons by now
        /// </summary>
        protected override void OnDestroy()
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
            base.OnDestroy();
        }

        #endregion
    }
}
