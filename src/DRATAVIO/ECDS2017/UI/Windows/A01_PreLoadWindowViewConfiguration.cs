namespace DRATAVIO.ECDS2017.UI.Windows
{
    using GameLibrary.Core.App.Utils;
    using GameLibrary.Core.UI.Windows.ViewController;
    using UnityEngine;

    /// <summary>
    /// Window configuration for A01.
    /// </summary>
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/A01_Loading")]
    public class A01_PreLoadWindowViewConfiguration : WindowConfiguration
    {
        /// <summary>
        /// Should the substance textures be preloaded before going to the next level.
        /// </summary>
        public bool LoadSubstances4Level;

        /// <summary>
        /// Gets or sets the level loader.
        /// </summary>
        /// <value>The next level loader.</value>
        public WaitForNextLevel NextLevelLoader;
    }
}
