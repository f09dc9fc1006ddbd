using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
	/// <summary>
	/// Clase que hereda de DRATAVIOAudioController, pensada para reproducir los sonidos de las piezas destructibles
	/// </summary>
	public class Crashables_AudioController : DRATAVIOAudioController
	{
		/// <summary>
		/// Almacenamos la información los sonidos de los objetos destructibles
		/// </summary>
		public Crashables_SOUND[] soundsArray;

		/// <summary>
		/// Reproducir el efecto de sonido indicado
		/// </summary>
		/// <param name="CrashableSound">Efecto sonido que se quiere reproducir</param>
		/// <param name="positionToPlay">Posición en la que se quiere reproducir el efecto de sonido</param>
		public void PlayCrashableSoundEffect(CRASHABLE_SOUND_TYPE CrashableSound, Vector3 positionToPlay)
		{
			for (int i = 0; i < soundsArray.Length; i++)
			{
				if (soundsArray[i].sound_Type == CrashableSound)
				{
					PlayAudioClip(soundsArray[i].clip, positionToPlay);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clase que contiene la información de los sonidos de las piezas destructibles
	/// </summary>
	[System.Serializable]
	public class Crashables_SOUND
	{
		public CRASHABLE_SOUND_TYPE sound_Type;
		public AudioClip clip;
	}
}
