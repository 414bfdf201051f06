// Stand-in for UnityEngine.QualitySettings (Unity 4 engine): rendering quality values, kept
// (nothing is rendered here).
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; }
	}
}
