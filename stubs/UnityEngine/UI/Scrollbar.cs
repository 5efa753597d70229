// Stand-in for Unity UI's Scrollbar: only its Direction is used.
namespace UnityEngine.UI
{
	public class Scrollbar : MonoBehaviour
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	}
}
