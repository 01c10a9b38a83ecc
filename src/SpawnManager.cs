using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Knows the prefab of each prefab ID, and spawns each zone's spawners: every spawnable gets
	/// OnSpawn, then every one OnPostSpawn.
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
		public Leash leashPrefab;

		public override void OnAwake()
		{
			Spawner[] spawners = Octopus.GetManager<ZoneManager>().zoneRoot.GetComponentsInChildren<Spawner>(true);
			SpawnableBase[] spawned = new SpawnableBase[spawners.Length];
			for (int i = 0; i < spawners.Length; ++i)
			{
				Zone zone = spawners[i].GetZone();
				spawned[i] = Instantiate(GetSpawnableInfoByPrefabID(spawners[i].configuration.prefabID).prefab, spawners[i].transform.position, Quaternion.identity, zone.transform);
				spawned[i].Spawn(zone, spawners[i].GetConfiguration(true));
			}
			foreach (SpawnableBase spawnable in spawned)
			{
				spawnable.PostSpawn();
			}
		}

		public SpawnableInfo GetSpawnableInfoByPrefabID(int prefabID)
		{
			return System.Array.Find(spawnables, s => s.prefabID == prefabID);
		}
	}
}
