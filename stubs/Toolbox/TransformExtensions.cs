// Stand-in for the maker's Toolbox library: the Transform extension, as far as the game calls it.
using UnityEngine;

namespace Toolbox
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The first T on this transform (where includeSelf) or on its parents, active or not.
		/// </summary>
		public static T GetComponentInParentIncludingInactive<T>(this Transform transform, bool includeSelf)
		{
			for (Transform t = includeSelf ? transform : transform.parent; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}
}
