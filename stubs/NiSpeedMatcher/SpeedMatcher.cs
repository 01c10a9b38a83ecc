// Stand-in for the maker's NiSpeedMatcher library: the controller that drives a value toward a target.
using System;
using UnityEngine;

namespace NiSpeedMatcher
{
	/// <summary>
	/// Matches a speed toward the target: the distance sets the wanted speed (capped at maxSpeed),
	/// the speed still missing sets the output (capped at maxOutput), plus a steady offset such as
	/// the force that carries a weight.
	/// </summary>
	[Serializable]
	public class SpeedMatcher
	{
		public float distanceToSpeed = 1.0f;
		public float maxSpeed = 1.0f;
		public float speedToOutput = 1.0f;
		public float maxOutput = 1.0f;
		public float offset;

		public float Evaluate(float position, float velocity, float targetPosition, float targetVelocity)
		{
			return Match(targetPosition - position, velocity, targetVelocity);
		}

		/// <summary>
		/// Angles in degrees; the difference is taken the short way round.
		/// </summary>
		public float EvaluateAngular(float angle, float angularVelocity, float targetAngle, float targetAngularVelocity)
		{
			return Match(Mathf.DeltaAngle(angle, targetAngle), angularVelocity, targetAngularVelocity);
		}

		private float Match(float distance, float velocity, float targetVelocity)
		{
			float speed = targetVelocity + Mathf.Clamp(distance * distanceToSpeed, -maxSpeed, maxSpeed);
			return offset + Mathf.Clamp((speed - velocity) * speedToOutput, -maxOutput, maxOutput);
		}
	}
}
