/*
 * Loads a translation catalog for a language from the configured domain and folder. If building
 * the catalog for the requested language throws, it falls back to the configured default language.
 * The constructor loads the system language at once, so every lookup method can forward straight
 * to the current catalog. Any later reload raises OnChangeTranlationEvent so listeners can refresh
 * their text.
 */
using System;
using GameLibrary.Core.UI.Addons.Config;
using GameLibrary.Core.UI.Localization.NGettext;
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.UI.Localization
{
	public sealed class TranslationManager
	{
		[Serializable]
		public class ChangeTranlationEvent : UnityEvent<TranslationManager> { }

		public readonly ChangeTranlationEvent       OnChangeTranlationEvent = new ChangeTranlationEvent();

		private readonly UIBackendAddonConfig       m_cfg = null;
		private Catalog                             m_catalog = null;

		public TranslationManager(UIBackendAddonConfig _cfg)
		{
			m_cfg = _cfg;
			LoadLocale(Application.systemLanguage);
		}

		// Public Methods
		public void LoadLocale(SystemLanguage _language)
		{
			// The first load, from the constructor, finds m_catalog null and so raises no event;
			// only later reloads notify.
			bool notifyChanges = m_catalog != null;

			try
			{
                m_catalog = new Catalog(m_cfg.LocaleDomain, m_cfg.LocalesFolder, _language);
            }
            catch(Exception)
			{
                // The fallback has no guard. If it throws too, the exception leaves the method,
                // any previous catalog stays in place and no event is raised.
                m_catalog = new Catalog (m_cfg.LocaleDomain, m_cfg.LocalesFolder, m_cfg.DefaultLanguage);
            }

			// The event fires only after m_catalog has been replaced, so listeners that read text
			// back through this manager get the new language.
			if (notifyChanges)
				OnChangeTranlationEvent.Invoke(this);
		}

		public string GetString(string _text)
		{
			return m_catalog.GetString(_text);
		}
			
		public string GetString(string _text, params object[] _args)
		{
			return m_catalog.GetString(_text, _args);
		}

		public string GetPluralString(string _text, string _pluralText, long _n)
		{
			return m_catalog.GetPluralString(_text, _pluralText, _n);
		}

		public string GetPluralString(string _text, string _pluralText, long _n, params object[] _args)
		{
			return m_catalog.GetPluralString(_text, _pluralText, _n, _args);
		}

		public string GetParticularString(string _context, string _text)
		{
			return m_catalog.GetParticularString(_context, _text);
		}

		public string GetParticularString(string _context, string _text, params object[] _args)
		{
			return m_catalog.GetParticularString(_context, _text, _args);
		}

		public string GetParticularPluralString(string _context, string _text, string _pluralText, long _n)
		{
			return m_catalog.GetParticularPluralString(_context, _text, _pluralText, _n);
		}

		public string GetParticularPluralString(string _context, string _text, string _pluralText, long _n, params object[] _args)
		{
			return m_catalog.GetParticularPluralString(_context, _text, _pluralText, _n, _args);
		}

        public string GetStringDefault(string _messageId, string _defaultMessage)
        {
            return m_catalog.GetStringDefault(_messageId, _defaultMessage);
        }

        public string GetPluralStringDefault(string _messageId, string _defaultMessage, string _defaultPluralMessage, long _n)
        {
            return m_catalog.GetPluralStringDefault(_messageId, _defaultMessage, _defaultPluralMessage, _n);
        }
    }
}
