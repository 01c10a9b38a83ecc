using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Steps through numberOfFrames frames at framesPerSecond, round and round.
	/// </summary>
	public class CycleAnimator : MonoBehaviour
	{
		public int numberOfFrames = 4;
		public float framesPerSecond = 10.0f;

		public int GetFrame()
		{
			return (int)(Time.time * framesPerSecond) % numberOfFrames;
		}
	}
}
