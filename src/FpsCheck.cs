/*
 * Shows frames per second in a UI text, averaged over each one-second window.
 */
using UnityEngine;

public class FpsCheck : MonoBehaviour
{
	public UnityEngine.UI.Text label;

	private float frameCount = 0;
	private float deltaTime = 0;
	private float fps = 0;
	private float updateRate = 1; //updates pe secunda

	private void CheckFPS()
	{
		frameCount++;
		deltaTime += Time.deltaTime;

		if (deltaTime > 1 / updateRate)
		{

			// Example: 62 frames over 1.02 s gives 60.78 fps, and the 0.02 s excess carries into
			// the next window.
			fps = frameCount / deltaTime;
			frameCount = 0;
			deltaTime -= 1 / updateRate;
		}
	}
	void Update()
	{
		CheckFPS();

		label.text = fps.ToString("F2");
	}
}
