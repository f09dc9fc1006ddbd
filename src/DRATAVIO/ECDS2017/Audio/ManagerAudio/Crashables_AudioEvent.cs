using UnityEngine;

namespace DRATAVIO.ECDS2017.Audio.ManagerAudio
{
	/// <summary>
	/// Clase para lanzar los sonidos de las piezas destructibles, de manera externa
	/// </summary>
	public class Crashables_AudioEvent : MonoBehaviour
	{	
		/// <summary>
		/// Enum que indica los efectos de sonido destructibles
		/// </summary>
		public CRASHABLE_SOUND_TYPE crashableSoundType;

		/// <summary>
		/// Lanza la reproducción del sonido indicado en la inspección
		/// </summary>
		public void ReproduceCrashableSoundEffect()
		{
	        GameLibrary.Core.Utils.Singleton<ManagerAudio>.Instance.crashable_AudioControllerManager.PlayCrashableSoundEffect(crashableSoundType, this.transform.position);
		}
	}
}
