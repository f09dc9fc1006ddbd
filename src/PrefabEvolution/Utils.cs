/*
 * Create<T> always returns null and IsBuildingPlayer always reads false.
 */
namespace PrefabEvolution {
	using System;
	using Object = UnityEngine.Object;

	public static class Utils {
		public static T Create<T>() where T : class, new() {
			return default;
		}

		public static bool IsBuildingPlayer => default;
	}
}
