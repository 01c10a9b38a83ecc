using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Uurnog
{
	/// <summary>
	/// Draws its template text into its Text, each {localized:Category/Identifier} replaced by that
	/// text of the active language, in the language's font and size.
	/// </summary>
	public class LocalizedText : LocalizedUIControlBase
	{
		public string text;

		private Text label;
		private float fontSize;
		private bool initialized;

		protected override void OnRefresh()
		{
			if (!initialized)
			{
				label = GetComponent<Text>();
				fontSize = label.fontSize;
				initialized = true;
			}

			label.text = Regex.Replace(text, @"\{localized:([^/}]*)/([^}]*)\}", match =>
			{
				string localized;
				if (!localizationManager.TryGetText(match.Groups[1].Value, match.Groups[2].Value, out localized, false))
				{
					return "[Item Not Found]";
				}
				return localizationManager.IsAllCaps(false) ? localized.ToUpper().Replace("ß", "SS").Replace("ẞ", "SS") : localized;
			});
			label.font = localizationManager.GetFont(false);
			label.fontSize = Mathf.RoundToInt(fontSize * localizationManager.GetSizeMultiplier(false));
		}
	}
}
