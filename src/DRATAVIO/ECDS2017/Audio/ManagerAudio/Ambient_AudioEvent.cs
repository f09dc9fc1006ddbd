using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
    /// <summary>
    /// Clase para lanzar la música, de manera externa
    /// </summary>
    public class Ambient_AudioEvent : MonoBehaviour
    {
        /// <summary>
        /// Enum que indica la zona de música
        /// </summary>
        public MUSIC_ZONE music;

        /// <summary>
        /// Lanza la reproducción de la música indicada en la inspección
        /// </summary>
        public void PlayMusic()
        {
            GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.PlayMusic(music);
        }
    }
}
