using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Knows the prefab of each prefab ID.
	/// </summary>
	public class SpawnManager : OctopusManagerBase
	{
		[System.Serializable]
		public class SpawnableInfo
		{
			public int prefabID;
			public SpawnableBase prefab;
		}

		public SpawnableInfo[] spawnables;

		public SpawnableInfo GetSpawnableInfoByPrefabID(int prefabID)
		{
			return System.Array.Find(spawnables, s => s.prefabID == prefabID);
		}
	}
}
