/*
 * Forwards analytics events to the Amplitude manager that the backend addon owns. Once the base
 * initialization has run, events reach the manager; before that, or after deinitialization, they
 * are silently dropped.
 */
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.OnLine.Analytics.Addons;
using GameLibrary.OnLine.Analytics.Amplitude.Addons.Config;
using GameLibrary.OnLine.Analytics.Amplitude.Integration;
using GameLibrary.OnLine.Analytics.SaveGame.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GameLibrary.OnLine.Analytics.Amplitude.Addons
{
	public sealed class AmplitudeAnalyticsAddon : AnalyticsAddon
	{
		#region IVARS

		//--------------------------------------------------------
		private AmplitudeManager m_amplitudeManager;

		#endregion

		//----------------
		public AmplitudeAnalyticsAddon(AmplitudeAnalyticsAddonConfig _config) : base(_config) { }


		#region OVERRIDES

		//----------------
		protected override IEnumerator InitializeImpl(GameApp _theApp)
		{
			yield return _theApp.StartCoroutine(base.InitializeImpl(_theApp));
			// This is non-null only if the backend addon has already created its manager;
			// otherwise every SendEvent below returns without sending.
			m_amplitudeManager = (this.m_backend as AmplitudeBackendAddon).AmplitudeManager;
		}

		//----------------
		protected override void DeinitializedImpl()
		{
			if (m_amplitudeManager != null)
			{
				// Only this reference is dropped, because the manager was created by the backend
				// addon.
				m_amplitudeManager = null;
			}

			base.DeinitializedImpl();
		}

		//----------------
		public override void SendEvent(string _eventName)
		{
			// The manager is null until initialization completes, so early calls are ignored
			// rather than queued.
			if (m_amplitudeManager == null)
				return;
			m_amplitudeManager.SendEvent(_eventName);
		}

		//----------------
		public override void SendEvent(string _eventName, Dictionary<string, object> _params)
		{
			if (m_amplitudeManager == null)
				return;
			m_amplitudeManager.SendEvent(_eventName, _params);
		}

		//----------------
		public override AnalyticsAddonUserData GetUserData()
		{
			// Looks up the current user's data under the backend addon's token, not under a token
			// of this addon.
			return Singleton<GameApp>.Instance.UserMgr.GetCurrentUser.GetAddonData(AmplitudeBackendAddon.ADDON_TOKEN) as AnalyticsAddonUserData;
		}

		#endregion
	}
}
