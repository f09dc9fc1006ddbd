/*
 * Base class for components that redraw when the translation changes. While enabled, it subscribes
 * to the UI addon's TranslationManager change event and calls DoTranslateImpl on each change,
 * storing the manager passed with the event. Subclasses use AutoTranslateOnEnable to choose
 * whether to translate immediately when enabled.
 */
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace GameLibrary.Core.UI.Localization
{
    public abstract class LocalizableMonoBehaviour : MonoBehaviour
    {
        protected TranslationManager TranslationMgr { get; private set; }

        protected virtual void OnEnable()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var uiAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                if (uiAddon != null)
                {
                    uiAddon.TranslationMgr.OnChangeTranlationEvent.AddListener(DoTranslate);
                    // Assigned before the optional immediate translation so that DoTranslateImpl
                    // can use TranslationMgr.
                    TranslationMgr = uiAddon.TranslationMgr;
                    if (AutoTranslateOnEnable)
                    {
                        DoTranslateImpl();
                    }
                }
            }
        }

        protected virtual void OnDisable()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                var uiAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;
                if (uiAddon != null)
                {
                    // Removing the listener stops disabled components from being translated.
                    uiAddon.TranslationMgr.OnChangeTranlationEvent.RemoveListener(DoTranslate);
                }
            }
        }

        private void DoTranslate(TranslationManager _translationMgr)
        {
            TranslationMgr = _translationMgr;
            DoTranslateImpl();
        }

        protected abstract bool AutoTranslateOnEnable { get; }

        protected abstract void DoTranslateImpl();
    }
}
