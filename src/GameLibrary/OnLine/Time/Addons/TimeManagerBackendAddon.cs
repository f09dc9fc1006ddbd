using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using GameLibrary.Core.Utils.CustomYields;
using GameLibrary.OnLine.Time.Addons.Config;
using GameLibrary.OnLine.Time.Addons.Data;
using GameLibrary.OnLine.Time.SaveGame.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace GameLibrary.OnLine.Time.Addons
{
	/// <summary>
	/// Retrieve time from a server.
	/// </summary>
	public sealed class TimeManagerBackendAddon : BackendAddon
	{
		#region CONST

		//---------------------
		public static string ADDON_TOKEN = "TimeManager";

		#endregion		


		#region IVARS

		//-------------------------------------------------------------		
		private GameApp m_theApp;
		private DateTime m_lastServerTime;
		private List<TimeServer> m_timeServerList;
		private IEnumerator m_autoSyncTimeCoroutine;
		private IEnumerator m_getServerTimeCoroutine;
		private IEnumerator m_autoTickTimeCoroutine;
		private TimeManagerAddonUserData m_userData;
		private int m_currentPauseCalls;

		#endregion


		#region PROPERTIES

		//-------------------------------------------------------------
		public bool HasReceivedTime
		{
			get;
			private set;
		}

		//-------------------------------------------------------------
		public DateTime LastReceivedServerTime
		{
			get
			{
				if (LastSyncTime > 0)
				{
					var tSinceSync = Mathf.Max(0, UnityEngine.Time.realtimeSinceStartup - LastSyncTime);
					return m_lastServerTime.AddSeconds(tSinceSync);
				}
				return m_lastServerTime;
			}
			private set
			{
				m_lastServerTime = value;
			}
		}

		//-------------------------------------------------------------
		public float LastSyncTime
		{
			get;
			private set;
		}

		//-------------------------------------------------------------
		public bool RequestInProgess
		{
			get
			{
				return m_getServerTimeCoroutine != null;
			}
		}

		#endregion


		#region TIME SERVER LIST

		private void InitializeServerList()
		{
			var cfg = AddonConfig as TimeManagerBackendAddonConfig;
			m_timeServerList = new List<TimeServer>(cfg.ServerList.Count);
			foreach (var item in cfg.ServerList)
			{
				try
				{
					TimeServer ts = null;
					switch (item.ServerType)
					{
						case ServerCFG.ServerDataType.HTTP:
							ts = new HttpTimeServer(new ServerData(item), cfg.TimeoutInSeconds);
							break;
						case ServerCFG.ServerDataType.NTPRuntimeIP:
						case ServerCFG.ServerDataType.NTPFixedIP:
							ts = new NtpTimeServer(new ServerData(item), cfg.TimeoutInSeconds);
							break;
					}

					if (ts != null)
					{
						m_timeServerList.Add(ts);
					}
				}
				catch (System.Net.Sockets.SocketException)
				{
				}
				catch (Exception)
				{
				}
			}

			// at the very end we add a local server simply to set the last server time = now			
			m_timeServerList.Add(new LocalTimeServer(new ServerData("localhost", new byte[] {127,0,0,1})));
		}

		#endregion


		#region BACKEND ADDON IMPLEMENTATION

		//----------------------
		public TimeManagerBackendAddon(TimeManagerBackendAddonConfig _config)
			: base(_config)
		{
			PlugableUserData.RegisterAddonUserData(typeof(TimeManagerAddonUserData));
		}

		//----------------------
		public override AddonData CreateAddonData()
		{
			return new TimeManagerAddonData();
		}

		//----------------------
		public void PauseGame()
		{
			if (m_currentPauseCalls == 0)
			{
				UnityEngine.Time.timeScale = 0;
			}
			m_currentPauseCalls++;
		}

		//----------------------
		public void ResumeGame(bool force)
		{
			if (force)
			{
				m_currentPauseCalls = 1;
			}
			m_currentPauseCalls--;
			if (m_currentPauseCalls <= 0)
			{
				m_currentPauseCalls = 0;
				UnityEngine.Time.timeScale = 1.0f;
			}
		}

		//-------------------
		protected override IEnumerator InitializeImpl(GameApp _theApp)
		{
			yield return null; // Wait 1 frame
			m_theApp = _theApp;

			HasReceivedTime = false;
			m_getServerTimeCoroutine = null;
			LastSyncTime = float.MinValue;

			// any big year should be ok to avoid problems when serializing (because this date will be overrided later)
			m_lastServerTime = new DateTime(1975, 8, 10, 8, 0, 0, DateTimeKind.Utc);

			//----------- reg events
			_theApp.OnAppReadyEvent.AddListener(OnAppReadyEventHandler);
			_theApp.OnGameNewEvent.AddListener(OnGameNewEventHandler);
			_theApp.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);

			var cfg = AddonConfig as TimeManagerBackendAddonConfig;
			if (cfg.ServerList.Count > 0)
			{
				IsInitialized = true;
			}
			else
			{
				IsInitialized = false;
			}
		}

		//----------------------
		protected override void DeinitializedImpl()
		{
			if(Singleton<GameApp>.IsInstanceValid)
			{
				var cfg = AddonConfig as TimeManagerBackendAddonConfig;
				if (cfg.AutoSyncTime && m_autoSyncTimeCoroutine != null)
				{
					m_theApp.StopCoroutine(m_autoSyncTimeCoroutine);
				}

				if (cfg.AutoTickTime && m_autoTickTimeCoroutine != null)
				{
					m_theApp.StopCoroutine(m_autoTickTimeCoroutine);
				}

				if (RequestInProgess)
				{
					m_theApp.StopCoroutine(m_getServerTimeCoroutine);
				}

				//----------- unreg events
				m_theApp.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
				m_theApp.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
				m_theApp.OnAppReadyEvent.RemoveListener(OnAppReadyEventHandler);
			}

			m_autoSyncTimeCoroutine = null;
			m_autoTickTimeCoroutine = null;
			m_getServerTimeCoroutine = null;
			if (m_timeServerList != null)
			{
				m_timeServerList.Clear();
			}
			HasReceivedTime = false;
		}

		#endregion



		#region METHODS

		//------------------------
		public bool RequestServerTime()
		{
			var cfg = (AddonConfig as TimeManagerBackendAddonConfig);

			if (RequestInProgess)
			{
#if UNITY_EDITOR
				DebugLog.PrintW("Previous request is still in progress");
#endif
				return false;
			}

			if (UnityEngine.Time.realtimeSinceStartup - LastSyncTime < cfg.CheckDelayInSeconds)
			{
#if UNITY_EDITOR
				DebugLog.PrintW("Can't sync server time too soon");
#endif
				return false;
			}

			m_getServerTimeCoroutine = GetServerTimeCoroutine();
			m_theApp.StartCoroutine(m_getServerTimeCoroutine);
			return true;
		}

		#endregion



		#region AUTO COROUTINES

		//------------------------
		IEnumerator GetServerTimeCoroutine()
		{
			bool lastRequestWasSuccess = false;

			foreach (var ts in m_timeServerList)
			{
				yield return m_theApp.StartCoroutine(ts.QueryServerTimeCoroutine((DateTime _newTime) =>
				{
					var td = AddonData as TimeManagerAddonData;

					if (m_userData != null)
					{
						TimeSpan timeDiff = _newTime - td.LastServerTimeStamp;
						m_userData.TotalPlayedTime += timeDiff.TotalSeconds;
					}

					td.LastServerTimeStamp = _newTime;
					LastReceivedServerTime = _newTime;
					LastSyncTime = UnityEngine.Time.realtimeSinceStartup;
					lastRequestWasSuccess = true;

					HasReceivedTime = true;
				}));

				if (lastRequestWasSuccess)
				{
					if (ts is LocalTimeServer)
					{
						lastRequestWasSuccess = false;
					}
					break;
				}
			}

			m_getServerTimeCoroutine = null;
			(AddonConfig as TimeManagerBackendAddonConfig).OnTimeReceivedEvent.Invoke(lastRequestWasSuccess, LastReceivedServerTime);
		}

		//------------------------
		IEnumerator AutoSyncTimeCoroutine()
		{
			bool wasInternetReachable = Application.internetReachability != NetworkReachability.NotReachable;

			var cfg = AddonConfig as TimeManagerBackendAddonConfig;
			int queryDelay = cfg.AutoSyncIntervalInSeconds;

			var popupCounter = 2;
			while (true)
			{
				bool isInternetReachable = Application.internetReachability != NetworkReachability.NotReachable;

				// If no online time display popup				
				if (isInternetReachable == false && popupCounter > 0)
				{
					popupCounter--;
					cfg.OnNoReachableOnlineTimeEvent.Invoke();
				}

				if (wasInternetReachable != isInternetReachable)
				{
					if (isInternetReachable == true)
					{
						cfg.OnReachableOnlineTimeEvent.Invoke();
					}

					wasInternetReachable = isInternetReachable;

					InitializeServerList();
				}

				RequestServerTime();

				yield return new Wait4SecondsRealtime(queryDelay);
			}
		}

		//------------------------
		IEnumerator AutoTickTimeCoroutine()
		{
			var cfg = AddonConfig as TimeManagerBackendAddonConfig;
			int tickDelay = cfg.AutoTickIntervalInSeconds;

			while (true)
			{
				yield return new Wait4SecondsRealtime(tickDelay);
				cfg.OnTimeReceivedEvent.Invoke(false, LastReceivedServerTime);
			}
		}

		#endregion



		#region EVENT HANDLER

		//----------------------
		private void OnAppReadyEventHandler()
		{
			InitializeServerList();

			var cfg = AddonConfig as TimeManagerBackendAddonConfig;

			if (cfg.AutoSyncTime)
			{
				m_autoSyncTimeCoroutine = AutoSyncTimeCoroutine();
				m_theApp.StartCoroutine(m_autoSyncTimeCoroutine);
			}

			if (cfg.AutoTickTime)
			{
				m_autoTickTimeCoroutine = AutoTickTimeCoroutine();
				m_theApp.StartCoroutine(m_autoTickTimeCoroutine);
			}
		}

		//----------------------
		private void OnGameNewEventHandler()
		{
			m_userData = Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(ADDON_TOKEN) as TimeManagerAddonUserData;
		}

		//----------------------
		private void OnGameLoadedEventHandler(bool _sucess)
		{
			if (_sucess)
			{
				OnGameNewEventHandler();
			}
		}

		#endregion

	}
}
