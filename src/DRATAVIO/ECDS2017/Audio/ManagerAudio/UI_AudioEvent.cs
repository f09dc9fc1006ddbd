using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
	/// <summary>
	/// Clase para lanzar los sonidos de las UI, de manera externa
	/// </summary>
	public class UI_AudioEvent : MonoBehaviour
	{
		/// <summary>
		/// Enum que indica los efectos de sonido de la interfaz del usuario
		/// </summary>
		public UI_SOUND_TYPE uiSoundType;

		/// <summary>
		/// Lanza la reproducción del sonido indicado en la inspección
		/// </summary>
		public void ReproduceUISoundEffect()
		{
	        GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.ui_AudioControllerManager.PlayUISoundEffect(uiSoundType);
		}
	}
}
