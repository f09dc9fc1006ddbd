using UnityEngine;
using UnityEngine.Audio;
using DRATAVIO.ECDS2017.Config;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
	/// <summary>
	/// Es el encargado de gestionar todo lo relacionado con los audios dentro del juego
	/// </summary>
	public class ManagerAudio : PersistentSingleton<ManagerAudio>
	{
		#region //Variables

		//Scripts auxiliares
		public UI_AudioController ui_AudioControllerManager;
		public Music_AudioController music_AudioControllerManager;
		public Crashables_AudioController crashable_AudioControllerManager;
		public Ambient_AudioController ambient_AudioControllerManager;

		//Mixer
		public AudioMixer masterAudioMixer; //Mixer de audio global

		//Grupos FXS
		[Header("Fx Groups")]
		public AudioMixerGroup FX_UI;   //Audio para sonidos de fx interface de juego  
		public AudioMixerGroup FX_AMBIENT;  //Audio para sonidos de fx de ambiente  
		public AudioMixerGroup FX_GAMEPLAY; //Audio para sonidos de fx de gameplay   

		//Grupo Musica
		[Header("MUSIC Groups")]
		public AudioMixerGroup MUSIC;   //Audio para la musica 

		//Grupo FXS Coches
		[Header("CarFx Groups")]
		public AudioMixerGroup FX_CAR;

		//Variables auxiliares
		private float realVolume_DB;
		public float minVol_DB = -20f;
		public float maxVol_DB = 7f;
		private float muteVolume = -100f;

		#endregion

		/// <summary>
		/// Método que realiza acciones personalizadas en cuanto el Manager se inicializa
		/// </summary>
		public void Initialized()
		{
			music_AudioControllerManager.PlayMusicMenu();
		}

		#region // Funciones para mutear/desmutear cada uno de los grupos de fx, audicoches y musica

		/// <summary>
		/// Mutear los grupos de FX && CarFx && Musica
		/// </summary>
		public void MuteAll()
		{
			MuteFx();
			MuteMusic();
			MuteCarFx();
		}

		/// <summary>
		/// Mutear los grupos de FX
		/// </summary>
		public void MuteFx()
		{
			SetFxVolume(0);
		}

		/// <summary>
		/// Mutear los grupos de Musica
		/// </summary>
		public void MuteMusic()
		{
			SetMusicVolume(0);
		}

		/// <summary>
		/// Mutear los grupos de CarFx
		/// </summary>
		public void MuteCarFx()
		{
			SetCarFxVolume(0);
		}

		/// <summary>
		/// Desmutear los grupos de FX && CarFx && Musica
		/// </summary>
		public void UnMuteAll()
		{
			UnMuteFx();
			UnMuteMusic();
			UnMuteCarFx();
		}

		/// <summary>
		/// Desmutear los grupos de FX
		/// </summary>
		public void UnMuteFx()
		{
			SetFxVolume((GameApp.Instance.AppData as ECDS2017AppConfig).FxVolume);
		}

		/// <summary>
		/// Desmutear los grupos de Musica
		/// </summary>
		public void UnMuteMusic()
		{
			SetMusicVolume((GameApp.Instance.AppData as ECDS2017AppConfig).MusicVolume);
		}

		/// <summary>
		/// Desmutear los grupos de CarFx
		/// </summary>
		public void UnMuteCarFx()
		{
			SetCarFxVolume((GameApp.Instance.AppData as ECDS2017AppConfig).CarFxVolume);
		}
		#endregion

		#region //Funciones para baja/sube el volumen de cada uno de los grupos de FX, CarFx y Musica

		/// <summary>
		/// Sube o baja el volumen de 0 a 1, y adapta el nuevo valor para el AudioMixer,
		/// que es entre -80 y 20 dbs
		/// </summary>
		/// <param name="_volume">Valor que se quiere poner al volumen, de 0 a 1</param>
		public void SetFxVolume(float _volume)
		{
			realVolume_DB = Mathf.Lerp(minVol_DB, maxVol_DB, _volume);
			if (_volume == 0)
			{
				realVolume_DB = muteVolume;
			}

			masterAudioMixer.SetFloat("Vol_FX_UI", realVolume_DB);
			masterAudioMixer.SetFloat("Vol_FX_AMBIENT", realVolume_DB);
			masterAudioMixer.SetFloat("Vol_FX_GAMEPLAY", realVolume_DB);
		}

		/// <summary>
		/// Sube o baja el volumen de 0 a 1, y adapta el nuevo valor para el AudioMixer,
		/// que es entre -80 y 20 dbs
		/// </summary>
		/// <param name="_volume">Valor que se quiere poner al volumen, de 0 a 1</param>
		public void SetMusicVolume(float _volume)
		{
			realVolume_DB = Mathf.Lerp(minVol_DB, maxVol_DB, _volume);
			if (_volume == 0)
			{
				realVolume_DB = muteVolume;
			}

			masterAudioMixer.SetFloat("Vol_MUSIC", realVolume_DB);
		}

		/// <summary>
		/// Sube o baja el volumen de 0 a 1, y adapta el nuevo valor para el AudioMixer,
		/// que es entre -80 y 20 dbs
		/// </summary>
		/// <param name="_volume">Valor que se quiere poner al volumen, de 0 a 1</param>
		public void SetCarFxVolume(float _volume)
		{
			realVolume_DB = Mathf.Lerp(minVol_DB, maxVol_DB, _volume);
			if (_volume == 0)
			{
				realVolume_DB = muteVolume;
			}

			masterAudioMixer.SetFloat("Vol_FX_CAR", realVolume_DB);
		}

		/// <summary>
		/// Actualiza el volumen de la Musica en tiempo real, después de unos 
		/// ajustes realizados en el menu
		/// </summary>
		public void RefreshMusicVolume()
		{
			SetMusicVolume((GameApp.Instance.AppData as ECDS2017AppConfig).MusicVolume);
		}
		#endregion
	}
}
