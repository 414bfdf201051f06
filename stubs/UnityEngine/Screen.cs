// Stand-in for UnityEngine.Screen (Unity 4 engine): the display size, set by the host (800x480
// by default, a landscape phone).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;

		public static ScreenOrientation orientation
		{
			get { return width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
		}
	}
}
