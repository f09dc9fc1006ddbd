/*
 * Records where the car has recently driven so it can be put back later. Every checkTime seconds,
 * if the car is faster than minVelocityToRecordPoints and has more than three wheels grounded, its
 * current pose is pushed into a two-slot history. ReSpawn moves the car to the older slot.
 * LateUpdate enables respawning while the car is nearly stopped and the cooldown is over, and each
 * change is broadcast through the static event.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool
{
	public class AxesRepositionCarBehaviour : MonoBehaviour
	{
		// PUBLIC ================
		public RCC_CarControllerV3 carController;
		public float minVelocityToRecordPoints = 3.0f;
		public float minVelocityToRespawn = 0.5f;
		public float checkTime = 0.5f;
		public float coolDownTime = 3.0f;
		/// <summary>
		/// Slot 0 holds the newest pose and slot 1 the one before; only slot 1 is used for
		/// respawning, so the car returns to a point at least one check older than the last.
		/// </summary>
		public ReSpawnPoint[] respawnPoints = new ReSpawnPoint[2];

		// PRIVATE ================
		private float checkTimeLeft;
		private float coolDownTimeLeft;
		private bool reSpawnEnabled = false;
		private bool coolDownComplete = true;
		private int indiceWheels;

		// STATIC ================
		public static event ReSpawnEnabled OnResSpawnEnabled;

		// PRIVATE ================
		private void Start()
		{
			checkTimeLeft = checkTime;
			coolDownTimeLeft = coolDownTime;
		}


		void Update()
		{
			// The counter resets to checkTime after each check, so recording runs about every
			// checkTime seconds.
			checkTimeLeft -= Time.deltaTime;

			if (!coolDownComplete)
			{
				coolDownTimeLeft -= Time.deltaTime;

				if (coolDownTimeLeft <= 0)
				{
					coolDownComplete = true;
					coolDownTimeLeft = coolDownTime;
				}
			}

			if (checkTimeLeft <= 0)
			{
				if (carController.speed > minVelocityToRecordPoints)
				{
					if (AllWheelsGrounded(carController))
					{
						// Each record moves slot 0 into slot 1 and writes the current pose to slot
						// 0; for example, poses A then B leave A in slot 1 as the respawn target.
						if (!respawnPoints[0].validPoint && !respawnPoints[1].validPoint)
						{
							respawnPoints[0].spawnPoint = this.transform.position;
							respawnPoints[0].rotation = this.transform.rotation;
							respawnPoints[0].validPoint = true;
						}
						else if (respawnPoints[0].validPoint && !respawnPoints[1].validPoint)
						{
							respawnPoints[1].spawnPoint = respawnPoints[0].spawnPoint;
							respawnPoints[1].rotation = respawnPoints[0].rotation;
							respawnPoints[1].validPoint = respawnPoints[0].validPoint;
							respawnPoints[0].spawnPoint = this.transform.position;
							respawnPoints[0].rotation = this.transform.rotation;
							respawnPoints[0].validPoint = true;
						}
						else if (respawnPoints[0].validPoint && respawnPoints[1].validPoint)
						{
							respawnPoints[1].spawnPoint = respawnPoints[0].spawnPoint;
							respawnPoints[1].rotation = respawnPoints[0].rotation;
							respawnPoints[1].validPoint = respawnPoints[0].validPoint;
							respawnPoints[0].spawnPoint = this.transform.position;
							respawnPoints[0].rotation = this.transform.rotation;
							respawnPoints[0].validPoint = true;

						}
						else
						{
							Debug.LogError("CASO NO CONTEMPLADO - ALGO HA SALIDO TERRIBLEMENTE MAL");
						}

					}
					// Respawn is turned off at every check where the speed is above the record
					// threshold, even when no point was recorded.
					reSpawnEnabled = false;

					if (OnResSpawnEnabled != null)
					{
						OnResSpawnEnabled(reSpawnEnabled);
					}
				}
				checkTimeLeft = checkTime;
			}

		}

		void LateUpdate()
		{

			if (carController.speed < minVelocityToRespawn)
			{
				// Respawn needs two recorded points and a finished cooldown; otherwise nothing is
				// broadcast here.
				if (respawnPoints[1].validPoint && coolDownComplete)
				{
					reSpawnEnabled = true;

					if (OnResSpawnEnabled != null)
					{
						OnResSpawnEnabled(reSpawnEnabled);
					}
				}
			}
			else
			{
				// Above minVelocityToRespawn the event is raised with false every frame.
				reSpawnEnabled = false;
				if (OnResSpawnEnabled != null)
				{
					OnResSpawnEnabled(reSpawnEnabled);
				}
			}
		}
		// PUBLIC ================
		public void ReSpawn()
		{
			// Moving to slot 1 starts the cooldown; slot 1 keeps the same pose, so once
			// coolDownTime has passed a stopped car can respawn there again.
			if (reSpawnEnabled)
			{
				if (respawnPoints[1].validPoint)
				{
					this.transform.position = respawnPoints[1].spawnPoint;
					this.transform.rotation = respawnPoints[1].rotation;
					reSpawnEnabled = false;
					coolDownComplete = false;

					if (OnResSpawnEnabled != null)
					{
						OnResSpawnEnabled(reSpawnEnabled);
					}
				}
			}
		}

		public void ResetPoints()
		{
			reSpawnEnabled = false;
			// Clears the history and timers, so the first respawn afterwards needs two new
			// records.
			coolDownComplete = true;
			checkTimeLeft = checkTime;
			coolDownTimeLeft = coolDownTime;

			for (int i = 0; i < respawnPoints.Length; i++)
			{
				respawnPoints[i].validPoint = false;
			}
		}

		// PRIVATE ================
		private bool AllWheelsGrounded(RCC_CarControllerV3 controller)
		{
			// More than 3 grounded wheels means at least four wheels are on the ground.
			if (controller.groundedWheels > 3)
				return true;

			return false;
		}
	}
}
