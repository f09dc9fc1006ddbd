using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.WindowModel;
using GameLibrary.Core.UI.Localization;
using GameLibrary.Core.UI.Windows.Database;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.UI.Windows.ViewController
{
    /// <summary>
    /// Base window configuration.
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Game Library/UI/Window Configuration/Generic")]
    // ReSharper disable once InconsistentNaming
    public class WindowConfiguration : ScriptableObject
    {
        public WindowContext Context;

        protected TranslationManager m_translationMgr;

        /// <summary>
        /// Init and do translate.
        /// </summary>
        /// <param name="_translationMgr">Translation manager.</param>
        internal void DoTranslate(TranslationManager _translationMgr)
        {
            m_translationMgr = _translationMgr;

            if (m_translationMgr != null)
            {
                DoTranslateImpl();
            }
        }

        /// <summary>
        /// Do the translate implementation.
        /// </summary>
        protected virtual void DoTranslateImpl()
        {
        }
    }
}
