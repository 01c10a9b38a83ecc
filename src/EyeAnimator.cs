using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Blinks: the eyes are open for openTime seconds, then closed for closedTime.
	/// </summary>
	public class EyeAnimator : MonoBehaviour
	{
		public float openTime = 2.0f;
		public float closedTime = 0.15f;

		public bool IsEyesClosed()
		{
			return Mathf.Repeat(Time.time, openTime + closedTime) >= openTime;
		}
	}
}
