using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A view of the HUD.
	/// </summary>
	public class HeartsDisplay : MonoBehaviour
	{
	}
}
