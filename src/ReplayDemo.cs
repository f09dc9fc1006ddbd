/*
 * Provides an immediate-mode debug screen for screen recording. OnGUI shows a start/stop button
 * while Binding is available, labels for the availability notification and for the last native
 * error and caught exception, and Preview and Discard buttons once a recording exists. Update
 * spins an optional object.
 */
using GameLibrary.Platform.iOS.ReplayKit;
using System;
using UnityEngine;


public class ReplayDemo : MonoBehaviour
{
    public Transform RotatingGO;

    bool m_AvaibleNotified = false;
    string m_lastError = string.Empty;

    public void OnChangeAvailabilityEventHandler(bool newState)
    {
        // Only records that a notification arrived; the new state itself is not kept.
        m_AvaibleNotified = true;
    }

    private void OnGUI()
    {
        if (Binding.IsAvailable)
        {
            bool recording = Binding.IsRecording;
            string recordButtonTitle = recording ? "Stop Recording" : "Start Recording";
            if (GUI.Button(new Rect(10, 10, 500, 200), recordButtonTitle))
            {
                try
                {
                    recording = !recording;
                    if (recording)
                    {
                        Binding.StartRecording(false);
                    }
                    else
                    {
                        Binding.StopRecording();
                    }
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown by StartRecording or StopRecording are kept here, as
                    // text, for the Last exception label.
                    m_lastError = ex.ToString();
                }
            }
        }
        else
        {
            GUI.Label(new Rect(10, 10, 500, 200), "Not Available");
        }

        GUI.Label(new Rect(300, 10, 520, 50), "Notified: " + (m_AvaibleNotified ? "Yes" : "No"));
        GUI.Label(new Rect(10, 220, 500, 50), "Last error: " + Binding.LastError);
        GUI.Label(new Rect(10, 280, 500, 50), "Last exception: " + m_lastError);

        if (Binding.HaveRecordingAvailable)
        {
            if (GUI.Button(new Rect(10, 350, 500, 200), "Preview"))
            {
                Binding.Preview();
            }

            if (GUI.Button(new Rect(10, 560, 500, 200), "Discard"))
            {
                Binding.Discard();
            }
        }
    }

    private void Update()
    {
        if (RotatingGO != null)
        {
            // This gives 60 degrees per second about each axis, independent of frame rate: at 30
            // fps deltaTime is about 0.033, which gives 2 degrees per frame.
            float delta = Time.deltaTime * 60f;
            RotatingGO.Rotate(delta, delta, delta);
        }
    }
}
