using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// A level-editing tool, held by ModalUtilityManager.
	/// </summary>
	public class TilemapPainter : MonoBehaviour
	{
	}
}
