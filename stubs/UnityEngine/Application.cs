// Stand-in for Unity's Application and RuntimePlatform: an Android tablet player.
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>
		/// Unlike Unity, nothing opens: the URL is logged and the app leaves and returns.
		/// </summary>
		public static void OpenURL(string url) { Host.Log("open url: " + url); Host.LeaveAndReturn(); }
		public static void Quit() { Host.Log("quit"); Host.HasQuit = true; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
}
