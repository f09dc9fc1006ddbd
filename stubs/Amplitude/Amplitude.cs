// Stand-in for the Amplitude analytics SDK (moved by the game into namespace AmplitudeNS): once
// initialised with an api key, each logged event is written to the log with its properties.
using System.Collections.Generic;
using System.Linq;

namespace AmplitudeNS
{
    public class Amplitude
    {
        private static Amplitude s_instance;
        private string m_apiKey;

        public static Amplitude Instance
        {
            get { return s_instance ?? (s_instance = new Amplitude()); }
        }

        public bool logging;

        public void init(string apiKey)
        {
            m_apiKey = apiKey;
        }

        public void logEvent(string eventType)
        {
            logEvent(eventType, null);
        }

        public void logEvent(string eventType, IDictionary<string, object> eventProperties)
        {
            if (string.IsNullOrEmpty(m_apiKey))
            {
                UnityEngine.Debug.LogWarning("[Amplitude] not initialised, event dropped: " + eventType);
                return;
            }
            var properties = eventProperties == null ? string.Empty
                : string.Join(", ", eventProperties.Select(p => p.Key + "=" + p.Value));
            UnityEngine.Debug.Log("[Amplitude] " + eventType + " {" + properties + "}");
        }
    }
}
