// Stand-in for the iOS ReplayKit binding (a device facility): screen recording without a screen. A
// recording starts and stops; once stopped it is available to preview (the system's preview sheet is
// a log line) until it is discarded or a new one starts.
using UnityEngine;

namespace GameLibrary.Platform.iOS.ReplayKit
{
    public static class Binding
    {
        public static bool IsAvailable
        {
            get { return true; }
        }

        public static bool IsRecording { get; private set; }

        public static bool HaveRecordingAvailable { get; private set; }

        public static string LastError { get; private set; } = string.Empty;

        public static void StartRecording(bool _useMicrophone)
        {
            if (IsRecording)
            {
                LastError = "A recording is already running";
                return;
            }
            HaveRecordingAvailable = false;
            IsRecording = true;
            Debug.Log("[ReplayKit] Recording" + (_useMicrophone ? " with the microphone" : string.Empty));
        }

        public static void StopRecording()
        {
            if (!IsRecording)
            {
                LastError = "No recording is running";
                return;
            }
            IsRecording = false;
            HaveRecordingAvailable = true;
            Debug.Log("[ReplayKit] Recording stopped");
        }

        public static void Preview()
        {
            if (HaveRecordingAvailable)
                Debug.Log("[ReplayKit] Preview of the recording");
            else
                LastError = "No recording to preview";
        }

        public static void Discard()
        {
            HaveRecordingAvailable = false;
            Debug.Log("[ReplayKit] Recording discarded");
        }

        /// <summary>
        /// A new device: nothing recorded
        /// </summary>
        public static void Reset()
        {
            IsRecording = false;
            HaveRecordingAvailable = false;
            LastError = string.Empty;
        }
    }
}
