namespace Uurnog
{
	/// <summary>
	/// What a spawner spawns and how: the prefab, its variation and facing, and values whose
	/// meaning each spawnable gives them.
	/// </summary>
	[System.Serializable]
	public class Configuration
	{
		public int prefabID;
		public int variation;
		public int direction = 1;
		public float floatA;
		public float floatB;
		public bool spikes;
		public string stringA;

		public Configuration Copy()
		{
			return (Configuration)MemberwiseClone();
		}
	}
}
