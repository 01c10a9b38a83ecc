// Stand-in for the maker's NiOctopus library: the base of voices.
using UnityEngine;

namespace NiOctopus
{
	public abstract class VoiceBase : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		public abstract bool IsFree();
	}
}
