/*
 * A UI button that respawns the player's car at a saved point. It listens to the static
 * respawn-enabled event so its interactable state follows the car, and when clicked it finds the
 * car through the RCC camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool
{
	[RequireComponent(typeof(Button))]
	public class AxesRepositionButtonBehaviour : MonoBehaviour
	{
		private AxesRepositionCarBehaviour repositionBehaviour;
		private RCC_Camera cameraReference;

		private Button m_button;

		void Awake()
		{
			m_button = GetComponent<Button> ();
			// The event is static, so the unsubscribe in OnDestroy stops a destroyed button from
			// being called.
			AxesRepositionCarBehaviour.OnResSpawnEnabled += OnResSpawnEnabledHandler;
			// The button stays disabled until the car raises the event with true.
			m_button.interactable = false;
		}

		void OnDestroy()
		{
			AxesRepositionCarBehaviour.OnResSpawnEnabled -= OnResSpawnEnabledHandler;
		}

		public void RepositionCar()
		{
			if (cameraReference == null)
			{
				cameraReference = GameObject.FindObjectOfType<RCC_Camera>();
			}

			repositionBehaviour = cameraReference.playerCar.GetComponent<AxesRepositionCarBehaviour>();

			if (repositionBehaviour)
			{
				repositionBehaviour.ReSpawn();
			}
		}

		void OnResSpawnEnabledHandler(bool enabled)
		{
			m_button.interactable = enabled;
		}

	}
}
