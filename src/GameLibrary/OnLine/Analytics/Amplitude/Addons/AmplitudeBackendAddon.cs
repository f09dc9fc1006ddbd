using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.SaveGame.Data;
using GameLibrary.Core.Utils;
using GameLibrary.OnLine.Analytics.Amplitude.Addons.Config;
using GameLibrary.OnLine.Analytics.Amplitude.Addons.Data;
using GameLibrary.OnLine.Analytics.Amplitude.Integration;
using GameLibrary.OnLine.Analytics.Amplitude.SaveGame.Data;
using System.Collections;
using Debug = UnityEngine.Debug;

namespace GameLibrary.OnLine.Analytics.Amplitude.Addons
{
	public sealed class AmplitudeBackendAddon : BackendAddon
	{

		#region CONST

		//--------------------------------------------------------
		public static string ADDON_TOKEN = "Amplitude";

		#endregion



		#region PROPERTIES

		//--------------------------------------------------------
		public AmplitudeManager AmplitudeManager
		{
			get;
			private set;
		}

		#endregion



		#region CLASS IMPL

		//--------------------------------------------------------
		public AmplitudeBackendAddon(AmplitudeBackendAddonConfig _config)
			: base(_config)
		{
			PlugableUserData.RegisterAddonUserData(typeof(AmplitudeAddonUserData));
		}

		//--------------------------------------------------------
		public override AddonData CreateAddonData()
		{
			return new AmplitudeAddonData();
		}

		//--------------------------------------------------------
		protected override IEnumerator InitializeImpl(GameApp _instance)
		{
#if UNITY_EDITOR
			DebugLog.PrintW("If you have crashed it might be because you have not imported the SOM iOS and/or Android SDK. Simply create a new Unity project and call ctrl + shfit + I yo import it, and then paste here.");
#endif
			AmplitudeManager = new AmplitudeManager();
			if (AmplitudeManager != null)
			{
				var cfg = AddonConfig as AmplitudeBackendAddonConfig;
				AmplitudeManager.Init(cfg.ApiKey, cfg.EnableLog);
				IsInitialized = true;
			}
			else
			{
				IsInitialized = false;
			}

			yield return null;
		}

		//--------------------------------------------------------
		protected override void DeinitializedImpl()
		{
			if (AmplitudeManager != null)
			{
				AmplitudeManager = null;
			}
		}

		#endregion
	}

}
