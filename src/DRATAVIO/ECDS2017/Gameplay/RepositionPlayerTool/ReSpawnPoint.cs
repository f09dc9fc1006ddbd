/*
 * A serializable pose with a flag marking whether it holds a recorded value.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool
{
	[System.Serializable]
	public class ReSpawnPoint
	{
		public bool validPoint;
		public Vector3 spawnPoint;
		public Quaternion rotation;
	}
}
