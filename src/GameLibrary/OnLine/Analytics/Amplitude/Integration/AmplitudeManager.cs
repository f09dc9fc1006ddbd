/*
 * Wraps the Amplitude SDK singleton. Init sets logging and the API key once, and each SendEvent
 * forwards straight to the SDK.
 */
using AmplitudeNS;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace GameLibrary.OnLine.Analytics.Amplitude.Integration
{
	
	public class AmplitudeManager 
	{
		#region PROPERTIES

		//------------------------------
		public bool IsInitialized
        {
			get;
			private set;
        }

		#endregion



		#region IVARS

		//------------------------
		private bool m_isInitializing;

		#endregion

		//----------
		public AmplitudeManager() { }

		//----------
		public void Init(string _apiKey, bool _enableLog)
		{
			if (m_isInitializing)
			{
				return;
			}

			if (!IsInitialized)
			{
				m_isInitializing = true;

				// With an empty key, IsInitialized stays false, so a later call with a real key
				// can still initialize.
				if (string.IsNullOrEmpty(_apiKey))
				{
					m_isInitializing = false;
					return;
				}

				AmplitudeNS.Amplitude.Instance.logging = _enableLog;
				AmplitudeNS.Amplitude.Instance.init(_apiKey);

				// Once this is set, every later Init call does nothing, so the key and log flag
				// can no longer change.
				IsInitialized = true;
			}
		}

		//----------
		public void Terminate()
        {
        }

		//----------
		public void SendEvent(string _eventName)
        {
			// Does not check IsInitialized; it calls the SDK regardless.
			AmplitudeNS.Amplitude.Instance.logEvent(_eventName);
		}

		//----------
		public void SendEvent(string _eventName, Dictionary<string, object> _params)
        {
			AmplitudeNS.Amplitude.Instance.logEvent(_eventName, _params);
        }
	}
}
