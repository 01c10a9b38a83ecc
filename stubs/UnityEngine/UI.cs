// Stand-in for Unity's UI components (UnityEngine.UI): Text, with what the game's scripts and
// the host set and read. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
	}
}
