/*
 * When any collider enters the trigger, this waits one frame and then loads the named scene
 * additively and asynchronously, unless a loaded scene already has that name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace DRATAVIO.ECDS2017.SceneTools
{
	public class LoadSceneByName : MonoBehaviour 
	{
		public string sceneNameToLoad;
		void OnTriggerEnter (Collider Other)
		{
			StartCoroutine ("LoadScene");
		}

		private IEnumerator LoadScene()
		{
			yield return null;
			bool isLoaded = false;
			for (int i = 0; i < SceneManager.sceneCount; i++) {
				if (SceneManager.GetSceneAt (i).name == sceneNameToLoad) {
					isLoaded = true;
				}
			
			}
			if (!isLoaded) {
				SceneManager.LoadSceneAsync (sceneNameToLoad, LoadSceneMode.Additive);
			}
		}
	}
}
