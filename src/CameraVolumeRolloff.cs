using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// How near a sound is to the camera: 1 at the camera, falling to 0 at the distance of the
	/// strength given, measured over the axes chosen.
	/// </summary>
	public class CameraVolumeRolloff : MonoBehaviour
	{
		public enum Strength { Minimal, Weak, Medium, Strong }

		/// <summary>
		/// The distance at which each strength, in the order of Strength, reaches 0.
		/// </summary>
		public float[] distances = { 60.0f, 30.0f, 15.0f, 7.5f };

		public float Evaluate(Vector3 position, Strength strength, bool useX, bool useY, bool useZ)
		{
			Vector3 offset = position - transform.position;
			Vector3 used = new Vector3(useX ? offset.x : 0, useY ? offset.y : 0, useZ ? offset.z : 0);
			return Mathf.Clamp01(1 - used.magnitude / distances[(int)strength]);
		}
	}
}
