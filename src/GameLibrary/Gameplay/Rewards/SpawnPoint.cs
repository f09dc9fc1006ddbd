using System;

using UnityEngine;

namespace GameLibrary.Gameplay.Rewards
{
	/// <summary>
	/// Spawn point. A reward is spawned depending in the spawn point ID.
	/// This ID has to be unique, or the game will have issues. 
	/// </summary>
	[Serializable]
	public sealed class SpawnPoint : ScriptableObject
	{
		public int Id; // caution! This id has to be UNIQUE for all spawn points.
		public Vector3 Position = Vector3.zero;
		public Quaternion Rotation = Quaternion.identity;
	} // Class SpawnPoint
} // namespace GameLibrary.Gameplay.Rewards
