using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
	/// <summary>
	/// Clase base para los reproductores de audio
	/// </summary>
	public class DRATAVIOAudioController : MonoBehaviour
	{
		#region //Variables
		public AudioPlayer[] AudioPlayers;
		public bool soundEnabled = true;
		public float mainVolume = 0.8f;

		#endregion

		/// <summary>
		/// Reproducir un AudioClip en el primer reproductor disponible
		/// </summary>
		/// <param name="clip">AudioClip que se quiere reproducir</param>
		public void PlayAudioClip(AudioClip clip)
		{
			for (int i = 0; i < AudioPlayers.Length; i++)
			{
				if (!AudioPlayers[i].audiosource.isPlaying)
				{
					AudioPlayers[i].audiosource.clip = clip;
					AudioPlayers[i].audiosource.volume = mainVolume;
					AudioPlayers[i].audiosource.Play();
					break;
				}
			}
		}

		/// <summary>
		/// Reproducir un AudioClip en el primer reproductor disponible en una posición especifica
		/// </summary>
		/// <param name="clip">AudioClip que se quiere reproducir</param>
		/// <param name="position">posición en la que se quiere reproducir el AudioClip</param>
		public void PlayAudioClip(AudioClip clip, Vector3 position)
		{
			for (int i = 0; i < AudioPlayers.Length; i++)
			{
				if (!AudioPlayers[i].audiosource.isPlaying)
				{
					AudioPlayers[i].audiosource.clip = clip;
					AudioPlayers[i].audiosource.volume = mainVolume;
					AudioPlayers[i].audiosource.transform.position = position;
					AudioPlayers[i].audiosource.Play();
					break;
				}
			}
		}

		/// <summary>
		/// Detiene la reproducción de todos los reproductores
		/// </summary>
		public void StopAllTracks()
		{
			for (int i = 0; i < AudioPlayers.Length; i++)
			{
				AudioPlayers[i].audiosource.Stop();
			}
		}

		/// <summary>
		/// Pausa la reproducción de todos los reproductores
		/// </summary>
		public void PauseAllTracks(bool pause = true)
		{
			for (int i = 0; i < AudioPlayers.Length; i++)
			{
				if (pause)
				{
					AudioPlayers[i].audiosource.Pause();
				}
				else
				{
					AudioPlayers[i].audiosource.UnPause();
				}
			}
		}
	}

	/// <summary>
	/// Clase que agrupa un AudioSource y un AudioClip
	/// </summary>
	[System.Serializable]
	public class AudioPlayer
	{
		public AudioSource audiosource;
		public AudioClip clip;
	}
}
