using UnityEngine;
using UnityEngine.UI;

namespace Uurnog
{
	/// <summary>
	/// A view of the HUD: the hint of what using the carried item does, found by the item's
	/// prefab ID and floatA.
	/// </summary>
	public class ItemGuideDisplay : MonoBehaviour
	{
		[System.Serializable]
		public class UseHint
		{
			public int prefabID;
			public float floatA;
			public string text;
		}

		public Text useText;
		public UseHint[] useHints;

		/// <summary>
		/// Shown, it hides where the item has no hint.
		/// </summary>
		public void RefreshUseText(bool show, Configuration configuration)
		{
			UseHint hint = System.Array.Find(useHints, h => h.prefabID == configuration.prefabID && h.floatA == configuration.floatA);
			useText.gameObject.SetActive(show && hint != null);
			if (hint != null)
			{
				useText.text = hint.text;
			}
		}
	}
}
