using System;
using System.Collections.Generic;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A part of the level, holding its spawners and what they spawned.
	/// </summary>
	public class Zone : MonoBehaviour
	{
		[NonSerialized]
		public List<SpawnableBase> spawnables = new List<SpawnableBase>();

		/// <summary>
		/// The Uurnog chases the player only between its borders; a missing one leaves that side
		/// open.
		/// </summary>
		public Transform leftUurnogBorder;
		public Transform rightUurnogBorder;

		public List<SpawnableBase> GetSpawnablesByType(Type type)
		{
			return spawnables.FindAll(s => type.IsInstanceOfType(s));
		}
	}
}
