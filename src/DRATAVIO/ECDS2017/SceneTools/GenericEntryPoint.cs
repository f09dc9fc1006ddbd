/*
 * A trigger volume that loads or unloads the level held by SceneToHandle when a collider on a
 * chosen layer enters it. The unload flag picks the direction. A load either goes through the UI
 * loading window, which gets the loader through LoadingConfiguration, or starts directly. A
 * cooldown and the optional onlyOneTime flag limit how often it acts.
 */
using UnityEngine;

using GameLibrary.Core.Utils;
using GameLibrary.Core.App;
using GameLibrary.Core.App.Utils;

using GameLibrary.Core.Addons.Interfaces;

using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Data;
using GameLibrary.Core.UI.Configuration;

using DRATAVIO.ECDS2017.UI.Windows;

namespace DRATAVIO.ECDS2017.SceneTools
{
	public class GenericEntryPoint : MonoBehaviour 
	{
        [Header("Loading Window")]
        public bool UseLoadingWindow = true;
        public bool unload;
		public bool onlyOneTime;
		private bool used;
        public float cooldown = 0.5f;
        /// <summary>
        /// Starting at -1 lets the first entry pass the cooldown check, because Time.time is never
        /// negative.
        /// </summary>
        private float nextActivationTime = -1;

        public A01_PreLoadWindowViewConfiguration LoadingConfiguration;
        
        public WaitForNextLevel SceneToHandle;

        public LayerMask detectedLayer;

		/// <summary>
		/// Raises the trigger enter event.
		/// </summary>
		/// <param name="Other">Other.</param>
		void OnTriggerEnter (Collider Other)
		{
			if ( used && onlyOneTime)
				return;
            
            // Check the cooldown
            if (nextActivationTime >= Time.time)
            {
                return;
            }
            
            // Check the layers
			if (detectedLayer.value != (detectedLayer.value | (1 << Other.gameObject.layer)))
			{
				return;
			}
            
            // update the time to the next activation
            nextActivationTime = Time.time + cooldown;

            // check if unload from current stack will be possible 
			if(unload == false)
			{
			    if (SceneToHandle.IsSceneLoaded)
                {
                    return;
                }

                // used is set only when a load or unload really starts, so onlyOneTime counts real
                // actions, not rejected entries.
                used = true;

                // Check if had a loading window
				if (UseLoadingWindow) 
				{
					UIBackendAddon UIAddon = GameApp.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                    // The loader is put on the configuration before ShowLoading so the window gets
                    // the level to load along with it.
                    LoadingConfiguration.NextLevelLoader = SceneToHandle;
                    UIAddon.WindowManager.ShowLoading(LoadingConfiguration);
				}
				else 
				{
					SceneToHandle.LoadNextLevel ();
				}
			}
			else
			{
                if (!SceneToHandle.IsSceneLoaded)
                {
                    return;
                }

                used = true;
                SceneToHandle.UnLoadNextLevel();
			}
		}
	}
}
