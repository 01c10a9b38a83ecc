using System;
using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A sound effect: its clips, played at its volume and pitch through one of ToneManager's
	/// mixer groups.
	/// </summary>
	[Serializable]
	public class Bleep
	{
		public string name;
		public AudioClip[] clips;
		public float volume = 1f;
		public float pitch = 1f;
		public int mixerGroup;
	}
}
