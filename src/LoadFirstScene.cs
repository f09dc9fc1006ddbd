/*
 * Loads the scene at build index 0 in single mode, which replaces every loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadFirstScene : MonoBehaviour {

	public void LoadScene0()
	{
		SceneManager.LoadScene (0);
	}

}
