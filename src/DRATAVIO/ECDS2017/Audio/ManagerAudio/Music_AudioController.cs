using UnityEngine;
using System.Collections;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
    /// <summary>
    /// Clase que hereda de DRATAVIOAudioController, creada para reproducir la musica
    /// </summary>
    public class Music_AudioController : DRATAVIOAudioController
    {
        /// <summary>
        /// Giardamos la información de la música general
        /// </summary>
        public Music_Data[] musicZoneArray;
        public float fadeTime;

        private MUSIC_ZONE currentMusicZone;//Información de la zona de musica actual
        private Coroutine musicLoop;//Corutina que lanza la siguiente musica
        private bool paused;
        private float timeToWait;//Tiempo a esperar para la siguiente musica
        private float timeLeft;//Tiempo restante
        private AudioClip selectedClip;
        private float timeStep = 5.0f;

        #region //Funciones auxiliares públicas

        /// <summary>
        /// Metodo de Unity para realizar acciones en cuanto el script de desactiva
        /// Restablecemos el reproductor de musica
        /// </summary>
        public void OnDisable()
        {
            ResetMusicPlayer();
        }

        /// <summary>
        /// Reproduciendo la musica de Menu
        /// </summary>
        public void PlayMusicMenu()
        {
            PlayMusic(MUSIC_ZONE.Menu);
        }

        /// <summary>
        /// Reproduciendo la musica de la Ciudad
        /// </summary>
        public void PlayMusicCity()
        {
            PlayMusic(MUSIC_ZONE.City);
        }

        /// <summary>
        /// Reproduciendo la musica del Offroad
        /// </summary>
        public void PlayMusicOffRoad()
        {
            PlayMusic(MUSIC_ZONE.Offroad);
        }

        /// <summary>
        /// Reproduciendo la musica del Aeropuerto
        /// </summary>
        public void PlayMusicAirport()
        {
            PlayMusic(MUSIC_ZONE.Airport);
        }

        /// <summary>
        /// Reproduciendo la musica de una zona específica
        /// </summary>
        /// <param name="musicZone">Información de la zona que se quiere reproducir</param>
        public void PlayMusic(MUSIC_ZONE musicZone)
        {
            if (musicZone == currentMusicZone)
            {
                Debug.LogWarning("MUSIC CHANGE WARNING - ya te encuentras en esa zona");
                return;
            }

            ResetMusicPlayer();
            soundEnabled = true;
            currentMusicZone = musicZone;
            StopAllTracks();

            for (int i = 0; i < musicZoneArray.Length; i++)
            {
                if (musicZoneArray[i].music_Zone == musicZone)
                {
                    musicLoop = StartCoroutine("PlayMusicThread");
                    break;
                }
            }
        }

        /// <summary>
        /// Detener la musica
        /// </summary>
        public void StopMusic()
        {
            soundEnabled = false;
            currentMusicZone = MUSIC_ZONE.none;
            StopAllTracks();
        }

        /// <summary>
        /// Resetea las variables del script, restablece las variables de gestión de la logica
        /// </summary>
        private void ResetMusicPlayer()
        {
            StopAllCoroutines();
            currentMusicZone = MUSIC_ZONE.none;
            timeToWait = 0.0f;
            timeLeft = 0.0f;
            timeStep = 5.0f;
        }

        /// <summary>
        /// Pausa la musica
        /// </summary>
        public void PauseMusic(bool pause = true)
        {
            paused = pause;
            PauseAllTracks(pause);
        }

        #endregion

        /// <summary>
        /// Corutina que ejecuta la logica para reproducir la nueva musica
        /// </summary>
        public IEnumerator PlayMusicThread()
        {
            
            while (soundEnabled)
            {
                if (timeLeft <= 0)
                {
                    for (int i = 0; i < musicZoneArray.Length; i++)
                    {
                        if (musicZoneArray[i].music_Zone == currentMusicZone)
                        {
                            selectedClip = musicZoneArray[i].clips[Random.Range(0, musicZoneArray[i].clips.Length)];
                            timeToWait = selectedClip.length;
                            timeLeft = timeToWait;
                            PlayAudioClip(selectedClip);
                            break;
                        }
                    }
                }
                yield return new WaitForSeconds(timeStep);

                if (!paused)
                {
                    timeLeft -= timeStep;
                }
            }
        }
    }

    /// <summary>
    /// Clase que contiene la información de la música
    /// </summary>
    [System.Serializable]
    public class Music_Data
    {
        public MUSIC_ZONE music_Zone;
        public AudioClip[] clips;
    }
}
