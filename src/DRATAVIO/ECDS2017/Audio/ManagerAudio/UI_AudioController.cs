using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
    /// <summary>
    /// Clase que hereda de DRATAVIOAudioController, pensada para reproducir los efectos sonoros de la interfaz de usuario
    /// </summary>
    public class UI_AudioController : DRATAVIOAudioController
    {
        /// <summary>
        /// Almacenamos la información de los sonidos la interfaz de usuario
        /// </summary>
        public UI_SOUND[] soundsArray;

        /// <summary>
        /// Reproducir el efecto de sonido indicado
        /// </summary>
        /// <param name="UISound">Efecto sonido que se quiere reproducir</param>
        public void PlayUISoundEffect(UI_SOUND_TYPE UISound)
        {
            for (int i = 0; i < soundsArray.Length; i++)
            {
                if (soundsArray[i].sound_Type == UISound)
                {
                    PlayAudioClip(soundsArray[i].clip);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clase que contiene la información de los sonidos de la interfaz del usuario
    /// </summary>
    [System.Serializable]
    public class UI_SOUND
    {
        public UI_SOUND_TYPE sound_Type;
        public AudioClip clip;
    }
}
