/*
 * Scene component that exposes the time manager backend addon. It relays the addon config's
 * time-received event to its own event and forwards server time requests. The listener is attached
 * in StartImpl and removed in OnDestroy, so subscribers only hear results between those two calls.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Tools;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.OnLine.Time.Addons.Config;
using System;
using UnityEngine;
using UnityEngine.Events;


namespace GameLibrary.OnLine.Time.Addons.Tools
{
	public sealed class TimeManagerBackendAddonProxy : BackendAddonProxy<TimeManagerBackendAddon>
	{
		#region CONST

		protected override string AddonName
		{
			get
			{
				return TimeManagerBackendAddon.ADDON_TOKEN;
			}
		}
		#endregion



		#region PROPERTIES

		//-------------------------
		public TimeManagerBackendAddonConfig.TimeReceivedEvent OnTimeReceivedEvent = new TimeManagerBackendAddonConfig.TimeReceivedEvent();

		#endregion

		protected override void StartImpl()
		{
			base.StartImpl();

			// When no backend addon is bound, this is skipped and OnTimeReceivedEvent never fires.
			if (m_theBackendAddon != null)
			{
				(m_theBackendAddon.AddonConfig as TimeManagerBackendAddonConfig).OnTimeReceivedEvent.AddListener(OnTimeReceivedEventHandler);
			}
		}


		protected override void OnDestroy()
		{
			if (Singleton<GameApp>.IsInstanceValid && m_theBackendAddon != null)
			{
				(m_theBackendAddon.AddonConfig as TimeManagerBackendAddonConfig).OnTimeReceivedEvent.RemoveListener(OnTimeReceivedEventHandler);
			}
			base.OnDestroy();
		}


		//-------------------------
		public bool RequestServerTime()
		{
			if (m_theBackendAddon != null)
			{
				return m_theBackendAddon.RequestServerTime();
			}
			// Returns false when no addon is bound. Otherwise it returns the addon's result, which
			// is also false while a request is running or the check delay has not elapsed.
			return false;
		}

		//-------------------------
		private void OnTimeReceivedEventHandler(bool _isUpdated, DateTime _serverTime)
		{
			OnTimeReceivedEvent.Invoke(_isUpdated, _serverTime);
		}
	}
}
