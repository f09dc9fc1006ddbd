/*
 * Reloads the active scene by its build index when R is released, restarting the current level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Resets the scene by pressing R.
/// </summary>
public class RCC_ResetScene : MonoBehaviour {

	/// <summary>
	/// Listening for R while playing.
	/// </summary>
	void Update () {

		// GetKeyUp is true only on the frame the key is released, so holding R reloads the scene
		// just once.
		if (Input.GetKeyUp (KeyCode.R))
			SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);

	}

}
