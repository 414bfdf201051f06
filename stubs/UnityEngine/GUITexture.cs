// Stand-in for UnityEngine.GUITexture (Unity 4 engine): a screen image's tint and pixel rectangle.
namespace UnityEngine
{
	public sealed class GUITexture : Behaviour
	{
		public Color color { get; set; }
		public Rect pixelInset { get; set; }
	}
}
