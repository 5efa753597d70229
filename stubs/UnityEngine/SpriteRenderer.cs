// Stand-in for Unity's SpriteRenderer: keeps the sprite it shows.
namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}
}
