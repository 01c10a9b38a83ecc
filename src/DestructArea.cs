using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A collider on the destruct-area layer through which its destructable is reached.
	/// </summary>
	public class DestructArea : MonoBehaviour
	{
		public DestructableBase destructable;
	}
}
