// Stand-in for the maker's Toolbox library: ColorTools, as far as the game calls it.
using UnityEngine;

namespace Toolbox
{
	public static class ColorTools
	{
		/// <summary>
		/// "#rrggbbaa", as rich-text colour tags take it.
		/// </summary>
		public static string Color32ToString(Color32 color)
		{
			return "#" + color.r.ToString("x2") + color.g.ToString("x2") + color.b.ToString("x2") + color.a.ToString("x2");
		}
	}
}
