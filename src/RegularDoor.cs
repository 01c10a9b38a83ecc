namespace Uurnog
{
	/// <summary>
	/// A door of the level. Where its floatB is not 0 a human stands behind it, whose variation is
	/// its floatA.
	/// </summary>
	public class RegularDoor : SpawnableBase
	{
	}
}
