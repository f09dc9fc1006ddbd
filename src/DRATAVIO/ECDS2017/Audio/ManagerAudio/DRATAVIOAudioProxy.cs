using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
	/// <summary>
	/// Clase para inicializar los sistemas de audio
	/// </summary>
	public class DRATAVIOAudioProxy : MonoBehaviour
	{
		public bool autoRun;
		public InitiliazeMethod initMethod;

		/// <summary>
		/// Metodo de Unity para realizar acciones en cuanto el script de activa
		/// Inicializamos los sistemas de audio en caso de que se haya indicado 
		/// </summary>
		public void Start()
		{
			if (autoRun)
			{
				Initialize();
			}
		}

		/// <summary>
		/// Actualiza el volumen de la musica y reproduce la musica y los ambientes segun el metodo seleccionado
		/// </summary>
		public void Initialize()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.RefreshMusicVolume();
			switch (initMethod)
			{
				case InitiliazeMethod.playMusicMenu:
					PlayMusicMenu();
					PlayAmbientMenu();
					break;
				case InitiliazeMethod.playMusicCity:
					PlayMusicCity();
					PlayAmbientCity();
					break;
				case InitiliazeMethod.playMusicOffroad:
					PlayMusicOffRoad();
					PlayAmbientOffRoad();
					break;
				case InitiliazeMethod.playMusicAirport:
					PlayMusicAirport();
					PlayAmbientAirport();
					break;
				case InitiliazeMethod.playMusicStart:
					PlayMusicMenu();
					PlayAmbientMenu();
					break;
				default:
					break;
			}
		}

		#region //Funciones Auxiliares Musica
		/// <summary>
		/// Reproduciendo la musica de Menu
		/// </summary>
		public void PlayMusicMenu()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.PlayMusicMenu();
		}

		/// <summary>
		/// Reproduciendo la musica de la ciudad
		/// </summary>
		public void PlayMusicCity()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.PlayMusicCity();
		}

		/// <summary>
		/// Reproduciendo la musica del offroad
		/// </summary>
		public void PlayMusicOffRoad()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.PlayMusicOffRoad();
		}

		/// <summary>
		/// Reproduciendo la musica del aeropuerto
		/// </summary>
		public void PlayMusicAirport()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.PlayMusicAirport();
		}

		/// <summary>
		/// Detiene la musica
		/// </summary>
		public void StopMusic()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.StopMusic();
		}

		/// <summary>
		/// Pausa la musica
		/// </summary>
		public void PauseMusic(bool pause = true)
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.music_AudioControllerManager.PauseMusic(pause);
		}
		#endregion

		#region //Funciones Auxiliares Ambiente
		/// <summary>
		/// Reproduciendo los ambientes del Menu
		/// </summary>
		public void PlayAmbientMenu()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ambient_AudioControllerManager.PlayAmbientMenu();
		}

		/// <summary>
		/// Reproduciendo los ambientes de la Ciudad
		/// </summary>
		public void PlayAmbientCity()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ambient_AudioControllerManager.PlayAmbientCity();
		}

		/// <summary>
		/// Reproduciendo los ambientes del offroad
		/// </summary>
		public void PlayAmbientOffRoad()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ambient_AudioControllerManager.PlayAmbientOffRoad();
		}

		/// <summary>
		/// Reproduciendo los ambientes del Aeropuerto
		/// </summary>
		public void PlayAmbientAirport()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ambient_AudioControllerManager.PlayAmbientAirport();
		}

		/// <summary>
		/// Detiene los ambientes que estan reproduciendose
		/// </summary>
		public void StopAmbient()
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ambient_AudioControllerManager.StopAmbient();
		}

		/// <summary>
		/// Pausa los ambientes que se estan reproduciendo
		/// </summary>
		public void PauseAmbient(bool pause = true)
		{
			GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ambient_AudioControllerManager.PauseAmbient(pause);
		}

		#endregion
	}
}
