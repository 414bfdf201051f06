// Stand-in for UnityEngine.Texture2D (Unity 4 engine): an image asset (Resources gives one per image file).
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
	}
}
