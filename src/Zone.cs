using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A part of the level, holding its spawners.
	/// </summary>
	public class Zone : MonoBehaviour
	{
	}
}
