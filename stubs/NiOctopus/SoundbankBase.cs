// Stand-in for the maker's NiOctopus library: the base of sound banks.
using UnityEngine;

namespace NiOctopus
{
	/// <summary>
	/// A bank of variations, each found by index and named.
	/// </summary>
	public abstract class SoundbankBase : MonoBehaviour
	{
		public abstract string GetVariationName(int index);

		public abstract int GetVariationCount();
	}
}
