// Stand-in for Unity's Screen: a simulated 1280x800 tablet screen, settable by the host.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 800;
	}
}
