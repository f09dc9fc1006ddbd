/*
 * Attached to the viewer object: enabling it hands its transform to the world streamer addon,
 * which starts streaming, and disabling it clears the viewer.
 */
using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons.Interfaces;

using GameLibrary.World.Streamer.Addons;

namespace GameLibrary.World.Streamer.Implementation
{
	public class RunTimeStreamerViewer : MonoBehaviour
	{
		public Transform Position
		{
			get { return gameObject.transform; }
		}

		private void OnEnable()
		{
			// get my backend addon
			var driver = GetAddon(true);
			if (driver != null)
				driver.SetStreamerViewer(this);
		}

		private void OnDisable()
		{
			// get my backend addon
			var driver = GetAddon(false);
			if (driver != null)
				driver.SetStreamerViewer(null);
		}

		/// <summary>
		/// Returns null when GameApp has no valid instance or the addon found under the token is
		/// not a WorldStreamerBackendAddon.
		/// </summary>
		private WorldStreamerBackendAddon GetAddon(bool _showLogs)
		{
			if (GameApp.IsInstanceValid)
			{
				var addon = GameApp.Instance.GetAddon<IBackendAddon>(
					WorldStreamerBackendAddon.ADDON_TOKEN) as WorldStreamerBackendAddon;
				
				if (addon != null)
					return addon;
			}

			return null;
		}
	}
}
