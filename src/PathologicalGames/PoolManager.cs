using System;
using UnityEngine;

#if UNITY_EDITOR
	using UnityEditor;
#endif
namespace PathologicalGames
{
	/// <summary>
	/// The PoolManager is the hub for all pools.
	/// </summary>
	public static class PoolManager
	{
		/// <summary>
		/// A dictionary of all Unity Object pools.
		/// You can always select the pool using this collection.
		/// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>
	/// The global instance handler, which is what actually calls Object.Instantiate and Object.Destroy.
	/// You can assign methods to InstantiateDelegates and DestroyDelegates to override the default behavior and call
	/// your own instantiate and destroy methods.
	/// </summary>
	/// <remarks><para><em><strong>ATTENTION</strong>: If you override the Instantiate behavior you should set the Component.transform.
	/// parent in your custom method. This is because SpawnPools rely on this, but not all three Object.Instantiate
	/// methods have a parent param.</em></para>
	/// </remarks>
	public static class InstanceHandler
	{
		/// <summary>
		/// Delegate for overriding Object.Instantiate(prefab, pos, rot) (<see cref="InstanceHandler"/>).
		/// </summary>
		public delegate GameObject InstantiateDelegate(GameObject prefab, Vector3 pos, Quaternion rot);

		/// <summary>
		/// Delegate for overriding Destroy(instance) (<see cref="InstanceHandler"/>).
		/// </summary>
		public delegate void DestroyDelegate(GameObject instance);

		#region Overridable Methods

		/// <summary>
		/// A static property for overriding the Object.Instantiate(prefab, pos, quat) (<see cref="InstanceHandler"/>).
		/// </summary>
		public static InstantiateDelegate InstantiateDelegates;
		
		/// <summary>
		/// A static property for overriding the Destory(instance) (<see cref="InstanceHandler"/>).
		/// </summary>
		public static DestroyDelegate DestroyDelegates;
		#endregion

		//! Deferred methods
		internal static GameObject InstantiatePrefab(GameObject prefab, Vector3 pos, Quaternion rot)
		{
            		if (InstantiateDelegates != null)
			{
                		return InstantiateDelegates(prefab, pos, rot);
            		} 
			else
			{
                		return UnityEngine.Object.Instantiate<GameObject>(prefab, pos, rot);
            		}
		}

		internal static void DestroyInstance(GameObject instance)
		{
			if (DestroyDelegates == null)
			{
			    UnityEngine.Object.Destroy(instance);
			}
			else
			{
			    DestroyDelegates(instance);
			}
		}
	}
}
