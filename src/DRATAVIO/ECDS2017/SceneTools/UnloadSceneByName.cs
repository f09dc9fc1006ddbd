/*
 * When any collider enters the trigger, this waits one frame and then starts an async unload of
 * the named scene if a loaded scene has that name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace DRATAVIO.ECDS2017.SceneTools
{
	public class UnloadSceneByName : MonoBehaviour 
	{
		public string sceneNameToUnload;
		void OnTriggerEnter (Collider Other)
		{
			StartCoroutine ("UnLoadScene");
		}

		private IEnumerator UnLoadScene()
		{
			yield return null;
			for (int i = 0; i < SceneManager.sceneCount; i++) {
				if (SceneManager.GetSceneAt (i).name == sceneNameToUnload) {
					SceneManager.UnloadSceneAsync (sceneNameToUnload);
				}
			}
		}
	}
}
