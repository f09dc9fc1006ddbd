// Stand-in for the Unity engine: audio. No sound is made: a source plays its clip for the clip's
// length of player time (a looping one until stopped; each play is logged), one-shots are counted, and
// mixers keep their exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;
        public float spatialBlend;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        /// <summary>
        /// Clips started through PlayOneShot, with their volume scale
        /// </summary>
        public readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

        private float m_endTime = -1f;
        private bool m_paused;

        public bool isPlaying
        {
            get { return !m_paused && m_endTime >= 0f && (loop || Time.time < m_endTime); }
        }

        public void Play()
        {
            m_paused = false;
            m_endTime = clip != null ? Time.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : -1f;
            if (clip != null)
                Debug.Log("[Audio] " + name + " plays " + clip.name);
        }

        public void PlayOneShot(AudioClip _clip, float volumeScale)
        {
            oneShots.Add(new KeyValuePair<AudioClip, float>(_clip, volumeScale));
            if (_clip != null && !isPlaying)
            {
                m_paused = false;
                m_endTime = Time.time + _clip.length;
            }
        }

        public void Stop()
        {
            m_endTime = -1f;
        }

        public void Pause()
        {
            // The end time keeps running during a pause, so UnPause does not resume the clip from
            // where it stopped, as Unity does.
            m_paused = isPlaying;
        }

        public void UnPause()
        {
            m_paused = false;
        }
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
        public float highpassResonanceQ = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true is returned, whereas Unity's mixer returns false for a
            // name it does not expose.
            m_parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_parameters.TryGetValue(name, out value);
        }
    }
}
