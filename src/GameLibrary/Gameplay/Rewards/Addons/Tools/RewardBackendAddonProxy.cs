/*
 * Re-raises the reward addon's config events through UnityEvents on a scene component, so they can
 * be wired in the inspector. Once the base start has set the addon reference, each of the four
 * config events gets a handler that invokes the same-named local event. On destroy those handlers
 * are removed, in reverse order, before the base teardown runs.
 */
using UnityEngine;
using UnityEngine.Events;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Tools;
using GameLibrary.Core.Utils;

using GameLibrary.Gameplay.Rewards.Addons;
using GameLibrary.Gameplay.Rewards.Addons.Config;

namespace GameLibrary.Gameplay.Rewards.Addons.Tools
{
	/// <summary>
	/// Reward backend addon proxy.
	/// This script allow developers to modify events from unity editor.
	/// When initialization is done, this change the refecence of the events
	/// into the RewardBackendAddonConfig component, so we can share the data
	/// while the adoon is active.
	/// </summary>
	public sealed class RewardBackendAddonProxy : BackendAddonProxy<RewardBackendAddon>
	{
		#region GLOBALS
		/// <summary>
		/// These are the events edited in the inspector; each is invoked only by its matching
		/// handler below, after the config raises its own event.
		/// </summary>
		public RewardBackendAddonConfig.RewardEvent OnPickUpEvent = new RewardBackendAddonConfig.RewardEvent();
		public RewardBackendAddonConfig.RewardEvent OnStartUnlockEvent = new RewardBackendAddonConfig.RewardEvent();
		public RewardBackendAddonConfig.RewardEvent OnEndUnlockEvent = new RewardBackendAddonConfig.RewardEvent();
		public RewardBackendAddonConfig.RewardEvent OnGachaExpiredEvent = new RewardBackendAddonConfig.RewardEvent();
		#endregion // GLOBALS
		
		#region BACKEND ADDON PROXY ABSTRACT METHODS
		protected override string AddonName
		{
			get{ return RewardBackendAddon.ADDON_TOKEN;}
		}
		
		protected override void StartImpl()
		{
			base.StartImpl();
			// If the base found no addon, no handler is added, and the same null check in
			// OnDestroy then skips removal.
			if (m_theBackendAddon != null)
			{
				// Got the addon init the handlers
				RewardBackendAddonConfig config = m_theBackendAddon.AddonConfig as RewardBackendAddonConfig;
				config.OnPickUpEvent.AddListener(OnPickUpEventHandler);
				config.OnStartUnlockEvent.AddListener(OnStartUnlockEventHandler);
				config.OnEndUnlockEvent.AddListener(OnEndUnlockEventHandler);
				config.OnGachaExpiredEvent.AddListener(OnGachaExpiredEventHandler);
			}
		}
		
		protected override void OnDestroy()
		{
			// Removal is skipped when the app singleton is no longer valid, so the addon is not
			// read once the app is gone.
			if (Singleton<GameApp>.IsInstanceValid &&
				m_theBackendAddon != null)
			{
				RewardBackendAddonConfig config = m_theBackendAddon.AddonConfig as RewardBackendAddonConfig;
				config.OnGachaExpiredEvent.RemoveListener(OnGachaExpiredEventHandler);
				config.OnEndUnlockEvent.RemoveListener(OnEndUnlockEventHandler);
				config.OnStartUnlockEvent.RemoveListener(OnStartUnlockEventHandler);
				config.OnPickUpEvent.RemoveListener(OnPickUpEventHandler);
			}
			
			base.OnDestroy();
		}
		#endregion // BACKEND ADDON PROXY ABSTRACT METHODS
		
		#region LISTENERS
		private void OnPickUpEventHandler()
		{
			OnPickUpEvent.Invoke();
		}
		
		private void OnStartUnlockEventHandler()
		{
			OnStartUnlockEvent.Invoke();
		}
		
		private void OnEndUnlockEventHandler()
		{
			OnEndUnlockEvent.Invoke();
		}
		
		private void OnGachaExpiredEventHandler()
		{
			OnGachaExpiredEvent.Invoke();
		}
		#endregion // LISTENERS
	}
}
