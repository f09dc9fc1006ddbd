/*
 * Scene-side proxy that re-raises the tweaks config's loaded event on its own OnTweaksLoadedEvent,
 * so scene objects can subscribe without reaching the config asset. It subscribes after the base
 * start has run and unsubscribes in OnDestroy, each only when the backend addon is set.
 */
using UnityEngine;
using UnityEngine.Events;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Tools;
using GameLibrary.Core.Utils;

using GameLibrary.Gameplay.Tweaks.Addons.Config;
using GameLibrary.Gameplay.Tweaks.Data;

namespace GameLibrary.Gameplay.Tweaks.Addons.Tools
{
	using IGameState = Core.App.IState.IGameState;

	public sealed class TweaksBackendAddonProxy : BackendAddonProxy<TweaksBackendAddon>
	{
		protected override string AddonName { get { return TweaksBackendAddon.ADDON_TOKEN; } }

		public TweaksBackendAddonConfig.TweaksLoadedEvent OnTweaksLoadedEvent = new TweaksBackendAddonConfig.TweaksLoadedEvent();

		protected override void StartImpl()
		{
			base.StartImpl();

			if (m_theBackendAddon != null)
				(m_theBackendAddon.AddonConfig as TweaksBackendAddonConfig).OnTweaksLoadedEvent.AddListener(OnTweaksLoadedEventHandler);
		}

		protected override void OnDestroy()
		{
			// Unsubscribing is skipped when the app singleton is no longer valid.
			if (Singleton<GameApp>.IsInstanceValid && m_theBackendAddon != null)
				(m_theBackendAddon.AddonConfig as TweaksBackendAddonConfig).OnTweaksLoadedEvent.RemoveListener(OnTweaksLoadedEventHandler);
			
			base.OnDestroy();
		}

		void OnTweaksLoadedEventHandler()
		{
			OnTweaksLoadedEvent.Invoke();
		}
	}
}
