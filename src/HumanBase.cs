namespace Uurnog
{
	/// <summary>
	/// A human of the level.
	/// </summary>
	public class HumanBase : SpawnableBase
	{
	}
}
