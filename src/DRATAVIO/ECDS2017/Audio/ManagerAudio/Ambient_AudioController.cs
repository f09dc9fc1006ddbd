using UnityEngine;
using System.Collections;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
    /// <summary>
    /// Clase que hereda de DRATAVIOAudioController, creada para reproducir los ambientes
    /// </summary>
    public class Ambient_AudioController : DRATAVIOAudioController
    {
        /// <summary>
        /// Giardamos la información de los ambientes generales
        /// </summary>
        public Ambient_Data[] ambientZoneArray;

        public float fadeTime;

        private AMBIENT_ZONE currentAmbientZone;//Información de la zona de ambiente actual
        private Coroutine ambientLoop; //Corutina que lanza el siguiente ambiente
        private bool paused;
        private float timeToWait; //Tiempo a esperar para el siguiente ambiente
        private float timeLeft; //Tiempo restante
        private float timeStep = 5.0f;
        private AudioClip selectedClip;

        #region //Funciones auxiliares publicas

        /// <summary>
        /// Metodo de Unity para realizar acciones en cuanto el script de desactiva
        /// Restablecemos el reproductor de ambientes
        /// </summary>
        public void OnDisable()
        {
            ResetAmbientPlayer();
        }

        /// <summary>
        /// Reproduciendo los ambientes del Menu
        /// </summary>
        public void PlayAmbientMenu()
        {
            PlayAmbient(AMBIENT_ZONE.Menu);
        }

        /// <summary>
        /// Reproduciendo los ambientes de la Ciudad
        /// </summary>
        public void PlayAmbientCity()
        {
            PlayAmbient(AMBIENT_ZONE.City);
        }

        /// <summary>
        /// Reproduciendo los ambientes del Offroad
        /// </summary>
        public void PlayAmbientOffRoad()
        {
            PlayAmbient(AMBIENT_ZONE.Offroad);
        }

        /// <summary>
        /// Reproduciendo los ambientes del Aeropuerto
        /// </summary>
        public void PlayAmbientAirport()
        {
            PlayAmbient(AMBIENT_ZONE.Airport);
        }

        /// <summary>
        /// Reproduciendo los ambientes del Zona de Ambiente indicada
        /// </summary>
        /// <param name="ambientZone">Zona de ambientes a emplear</param>
        public void PlayAmbient(AMBIENT_ZONE ambientZone)
        {
            if (ambientZone == currentAmbientZone)
            {
                Debug.LogWarning("AMBIENT CHANGE WARNING - ya te encuentras en esa zona");
                return;
            }
            ResetAmbientPlayer();
            soundEnabled = true;
            currentAmbientZone = ambientZone;
            StopAllTracks();

            for (int i = 0; i < ambientZoneArray.Length; i++)
            {
                if (ambientZoneArray[i].ambient_Zone == ambientZone)
                {
                    ambientLoop = StartCoroutine("PlayAmbientThread");
                    break;
                }
            }
        }

        /// <summary>
        /// Detener los ambientes
        /// </summary>
        public void StopAmbient()
        {
            soundEnabled = false;
            currentAmbientZone = AMBIENT_ZONE.none;
            StopAllTracks();
        }

        /// <summary>
        /// Resetea las variables del script, restablece las variables de gestión de la lógica
        /// </summary>
        private void ResetAmbientPlayer()
        {
            StopAllCoroutines();
            currentAmbientZone = AMBIENT_ZONE.none;
            timeToWait = 0.0f;
            timeLeft = 0.0f;
            timeStep = 5.0f;
        }

        /// <summary>
        /// Pausa los ambientes
        /// </summary>
        public void PauseAmbient(bool pause = true)
        {
            paused = pause;
            PauseAllTracks(pause);
        }

        #endregion

        /// <summary>
        /// Corutina que ejecuta la logica para reproducir el nuevo ambiente
        /// </summary>
        public IEnumerator PlayAmbientThread()
        {
            while (soundEnabled)
            {
                if (timeLeft <= 0)
                {
                    for (int i = 0; i < ambientZoneArray.Length; i++)
                    {
                        if (ambientZoneArray[i].ambient_Zone == currentAmbientZone)
                        {
                            selectedClip = ambientZoneArray[i].clips[Random.Range(0, ambientZoneArray[i].clips.Length)];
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
    /// Clase que contiene la información de los ambientes
    /// </summary>
    [System.Serializable]
    public class Ambient_Data
    {
        public AMBIENT_ZONE ambient_Zone;
        public AudioClip[] clips;
    }
}
